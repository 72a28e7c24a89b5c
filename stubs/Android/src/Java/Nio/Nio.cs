// Stand-in for Mono.Android's Java.Nio buffers the bindings pass (ByteBuffer, FloatBuffer,
// IntBuffer, backed by managed arrays) and Java.Nio.FileNio's Files and Paths over the machine's
// file system.
using Android.Runtime;

namespace Java.Nio
{
    [Register("java/nio/Buffer", DoNotGenerateAcw = true)]
    public abstract partial class Buffer : Java.Lang.Object
    {
        /// <summary>
        /// Buffers here keep only a capacity and a backing array, with no position, limit, get or
        /// put as java.nio buffers have.
        /// </summary>
        protected Buffer(int capacity)
        {
            Capacity = capacity;
        }

        public int Capacity { get; }
    }

    [Register("java/nio/ByteBuffer", DoNotGenerateAcw = true)]
    public partial class ByteBuffer : Buffer
    {
        readonly byte[] array;

        ByteBuffer(byte[] array) : base(array.Length) { this.array = array; }

        public static ByteBuffer Allocate(int capacity) => new ByteBuffer(new byte[capacity]);
        public static ByteBuffer Wrap(byte[] array) => new ByteBuffer(array);
        public byte[] Array() => array;
    }

    [Register("java/nio/FloatBuffer", DoNotGenerateAcw = true)]
    public partial class FloatBuffer : Buffer
    {
        readonly float[] array;

        FloatBuffer(float[] array) : base(array.Length) { this.array = array; }

        public static FloatBuffer Allocate(int capacity) => new FloatBuffer(new float[capacity]);
        public static FloatBuffer Wrap(float[] array) => new FloatBuffer(array);
        public float[] Array() => array;
    }

    [Register("java/nio/IntBuffer", DoNotGenerateAcw = true)]
    public partial class IntBuffer : Buffer
    {
        readonly int[] array;

        IntBuffer(int[] array) : base(array.Length) { this.array = array; }

        public static IntBuffer Allocate(int capacity) => new IntBuffer(new int[capacity]);
        public static IntBuffer Wrap(int[] array) => new IntBuffer(array);
        public int[] Array() => array;
    }
}

namespace Java.Nio.FileNio
{
    [Register("java/nio/file/Path", "", "Java.Nio.FileNio.IPathInvoker")]
    public partial interface IPath : IJavaObject
    {
        string ToString();
    }

    [Register("java/nio/file/Path", DoNotGenerateAcw = true)]
    sealed class UnixPath : Java.Lang.Object, IPath
    {
        readonly string path;

        internal UnixPath(string path)
        {
            this.path = path;
        }

        public override string ToString() => path;
    }

    [Register("java/nio/file/Paths", DoNotGenerateAcw = true)]
    public sealed partial class Paths : Java.Lang.Object
    {
        public static IPath Get(string first, params string[] more) =>
            new UnixPath(more == null || more.Length == 0 ? first : Path.Combine(new[] { first }.Concat(more).ToArray()));
    }

    [Register("java/nio/file/Files", DoNotGenerateAcw = true)]
    public sealed partial class Files : Java.Lang.Object
    {
        /// <summary>The file's size in bytes; a missing file throws java.nio.file.NoSuchFileException.</summary>
        public static long Size(IPath path)
        {
            var name = path.ToString();
            // A missing path, or a directory, throws Java.IO.IOException here rather than Java's
            // NoSuchFileException subclass; Java returns a directory's size.
            if (!File.Exists(name))
                throw new Java.IO.IOException(name);
            return new FileInfo(name).Length;
        }
    }
}
