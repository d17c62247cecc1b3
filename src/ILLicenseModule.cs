/*
 * Two static helpers return constant true and false; the empty constructor is never inlined.
 */
using System.Runtime.CompilerServices;
using System.Security;

internal class ILLicenseModule
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public ILLicenseModule()
	{
	}

	internal static bool GetTrue()
	{
		return true;
	}

	internal static bool GetFalse()
	{
		return false;
	}
}
