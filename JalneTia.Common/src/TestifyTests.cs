/*
 * Static class that holds a single public string constant.
 */
namespace JalneTia
{
	public static class TestifyTests
    {
	    public const string TES314 = "TES-314";
	}
}
