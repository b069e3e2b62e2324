// Stand-in for the framework's argument checks (Sage.Diagnostics).
using System;
using System.Globalization;

namespace Sage.Diagnostics
{
	public static class ArgumentValidator
	{
		/// <summary>
		/// Throws ArgumentNullException for the named argument when value is null.
		/// </summary>
		public static void ValidateNonNullReference(object value, string name, string where)
		{
			if (value == null)
			{
				throw new ArgumentNullException(name, string.Format(CultureInfo.InvariantCulture,
					"{0}: the argument {1} must not be null.", where, name));
			}
		}
	}
}
