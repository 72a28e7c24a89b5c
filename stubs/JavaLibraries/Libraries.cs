// The Java libraries that the app's bindings call, as on a phone that ships them: Install puts the Java sides of
// CaldeTra (CaldeTra.cs) and LiTr (LiTr.cs) on the JNI stand-in, Java.Interop.JavaSide, as the device's own.
using Java.Interop;

namespace JavaLibraries
{
    public static class Libraries
    {
        public static void Install()
        {
            JavaSide.Install(CaldeTra.ClassName, CaldeTra.Answer);
            JavaSide.Install(LiTr.MediaTransformer, LiTr.Answer);
        }
    }
}
