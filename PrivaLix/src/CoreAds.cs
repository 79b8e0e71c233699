/*
 * Holds one shared static ads viewmodel for app-wide use.
 */
using System.Runtime.CompilerServices;
using PrivaLix.viewmodel;

namespace PrivaLix
{
	public class CoreAds
	{
		public CoreAds ()	{			
		}

		public static viewmodelCoreAds CoreAds_Property = new viewmodelCoreAds ();
	}
}
