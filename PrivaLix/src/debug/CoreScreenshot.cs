/*
 * Uploads a capture of the current screen as a multipart PNG, tagging it with the selected
 * language, an image template hash and a text id in the query string. ToArray reads any readable
 * stream into a byte array, and Screenshot_Return_All_Lang only logs the configured language
 * codes.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using PrivaLix.config;
using PrivaLix.helper;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PrivaLix.debug
{
    public class CoreScreenshot
    {
        private static String Screenshot_URL = "https://screenshots.example/app_screenshot_upload.php";

        public static async void Screenshot_Send_Now(String App_Image_Template_Hash, String App_Image_Text_ID)
        {

            var screenshot = CrossScreenshot.Current;
            // Captured before the try block, so a failed capture is not reported through the core
            // handler below.
            byte[] screenshotData = await screenshot.CaptureAsync();

            System.IO.MemoryStream screenshotStream = new MemoryStream(screenshotData);

            String url = Screenshot_URL;
            // For example, language "de", hash "a1" and id "7" give
            // ...?App_Image_Source=de&App_Image_Template_Hash=a1&App_Image_Text_ID=7.
            url += "?App_Image_Source="+CoreRun.Get<string>("Language_Selected")+"&App_Image_Template_Hash="+App_Image_Template_Hash+"&App_Image_Text_ID="+App_Image_Text_ID;

            try
            {
                
                var httpClient = new HttpClient();
                // PostAsync gets an absolute URL, so this base address is not used for the
                // request.
                httpClient.BaseAddress = new Uri("https://screenshots.example/");

                var form = new MultipartFormDataContent();

                HttpContent content = new StreamContent(screenshotStream);

                String FileEndingString = ".png";

                var sFileName = "Screenshot" + FileEndingString.ToLower();
            
                // Name der Variablen in $_FILES muss "App_Image_File" sein! Sonst kommt ein Fehler im Backend
                content.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") {
                    Name = "App_Image_File", // von der api so verlangt
                    FileName = sFileName // mit der Dateiendung
                };

                form.Add(content);
            
                var response = await httpClient.PostAsync(url, form);
            
                // The body is read by blocking on the task rather than awaiting it.
                var Upload_Result_JSON = response.Content.ReadAsStringAsync().Result;
        
                CoreLog.debugJSON("CoreScreenshot Screenshot_Send_Now result "+Upload_Result_JSON, response.Content);

            }
            catch (Exception error)
            {
                CoreExceptionHandler.SentryCoreB7Exception(error);
            }
                
            

        }

        /// <summary>
        /// A MemoryStream returns its whole contents regardless of position. Any other stream is
        /// read from the start and, if seekable, put back where it was; e.g. a stream at byte 100
        /// of 500 is rewound, read in full and left at 100 again.
        /// </summary>
        public static byte[] ToArray(Stream s)
        {
            if (s == null)
                throw new ArgumentNullException("s");
            if (!s.CanRead)
                throw new ArgumentException("Stream cannot be read");

            MemoryStream ms = s as MemoryStream;
            if (ms != null)
                return ms.ToArray();

            long pos = s.CanSeek ? s.Position : 0;
            if (pos != 0) 
                s.Seek(0, SeekOrigin.Begin);

            // Sized from Length, so the stream must report its length.
            byte[] result = new byte[s.Length];
            // Read may return fewer bytes than asked for, so it is repeated until all are read.
            int offset = 0, count;
            while (offset < result.Length && (count = s.Read(result, offset, result.Length - offset)) > 0)
                offset += count;

            if (s.CanSeek)
                s.Seek(pos, SeekOrigin.Begin);

            return result;
        }

        public static async void Screenshot_Return_All_Lang()
        {
            
            var Log_Available_Lang = ";";
        
            foreach (var Lang_Item in CoreConfig.Language_Possible) {
                // Keys are upper-cased between semicolons, e.g. de and en give ";DE;EN;".
                Log_Available_Lang += Lang_Item.Key.ToUpper()+";";
            }
            
            CoreLog.debug("CoreScreenshot Screenshot_Return_All_Lang result "+Log_Available_Lang);
        
          
            
        }
        

    }
    
    
    
}
