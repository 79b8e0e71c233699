/*
 * One row of a BMI range table, where BMIStart 0 marks an open lower bound and BMIEnd 100 an open
 * upper bound.
 */
namespace ELRITO.ic_viewmodel {
	public class viewmodelBMI_Table {
		public int BMI_State {get;set;}
		public double BMIStart {get;set;}
		public bool BMIStartShow2 {
			get{
				if(BMIStart == 0){
					return true;
				}
				return false;
			}
		}
		/// <summary>
		/// When BMIStart is negative, both show flags are false.
		/// </summary>
		public bool BMIStartShow1 {
			get{
				if(BMIStart > 0){
					return true;
				}
				return false;
			}
		}
		public double BMIEnd {get;set;}
		/// <summary>
		/// (0, 18.5) gives "&lt; 18.5", (30, 100) gives "&gt; 30.0", and (18.5, 25) gives "18.5 -
		/// 25.0"; N1 formats with the current culture.
		/// </summary>
		public string BMIStartEndText{
			get{
				if(BMIStart == 0){
					return "< " + BMIEnd.ToString("N1");
				} else {
					if(BMIEnd == 100){
						return "> " + BMIStart.ToString("N1");
					} else {
						return BMIStart.ToString("N1") + " - " + BMIEnd.ToString("N1");
					}
				}
			}
		}
		public viewmodelBMI_Table(int BMI_State_In, double BMIStart_In, double BMIEnd_In){
			PrivaLix.debug.CoreLog.debug("viewmodelBMITable add " + BMI_State_In.ToString());
			BMI_State = BMI_State_In;
			BMIStart = BMIStart_In;
			BMIEnd = BMIEnd_In;
		}
	}
}
