/*
 * Passes a string through the assignable SwitchLangs delegate, and returns it unchanged while none
 * is set.
 */
using System;

namespace DicomViewer.Logic.Common
{
	public static class SwitchLangsHelper
	{
		public static Func<string,string> SwitchLangs;

		public static string SwitchByLanguage(this string value)
		{
            if (SwitchLangs != null)
            {
				return SwitchLangs(value);
            }
			return value;
		}
	}
}
