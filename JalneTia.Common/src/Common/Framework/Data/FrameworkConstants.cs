namespace JalneTia.Framework
{
    /// <summary>
    /// Shared constants of the data framework. The entities import it under the alias FC; no
    /// constant is read from it yet.
    /// </summary>
    public static class FrameworkConstants
    {
    }
}
