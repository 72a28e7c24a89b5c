// Stand-in for Mono.Android's Java.IO classes the code calls: File (over the machine's file
// system), FileDescriptor, InputStream/OutputStream with FileInputStream, IOException,
// FileNotFoundException and ISerializable.
using Android.Runtime;

namespace Java.IO
{
    [Register("java/io/Serializable", "", "Java.IO.ISerializableInvoker")]
    public partial interface ISerializable : IJavaObject
    {
    }

    [Register("java/io/File", DoNotGenerateAcw = true)]
    public partial class File : Java.Lang.Object, ISerializable, IComparable
    {
        public File(string pathname)
        {
            Path = pathname ?? throw new Java.Lang.NullPointerException();
        }

        public File(string parent, string child)
            : this(parent == null ? child : System.IO.Path.Combine(parent, child))
        {
        }

        public File(File parent, string child)
            : this(parent?.Path, child)
        {
        }

        public string Path { get; }
        public string Name => System.IO.Path.GetFileName(Path.TrimEnd('/'));
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        /// <summary>
        /// Java's getCanonicalPath also resolves symbolic links; this stub returns the absolute
        /// path unchanged.
        /// </summary>
        public string CanonicalPath => AbsolutePath;
        public File AbsoluteFile => new File(AbsolutePath);
        public string Parent => System.IO.Path.GetDirectoryName(Path.TrimEnd('/'));
        public File ParentFile => Parent == null ? null : new File(Parent);
        public bool IsDirectory => Directory.Exists(Path);
        public bool IsFile => System.IO.File.Exists(Path);

        public bool Exists() => IsFile || IsDirectory;

        public long Length() => IsFile ? new FileInfo(Path).Length : 0L;

        public long LastModified() => Exists() ? new DateTimeOffset(System.IO.File.GetLastWriteTimeUtc(Path)).ToUnixTimeMilliseconds() : 0L;

        public bool Delete()
        {
            if (IsFile)
                System.IO.File.Delete(Path);
            else if (IsDirectory && !Directory.EnumerateFileSystemEntries(Path).Any())
                Directory.Delete(Path);
            else
                return false;
            return true;
        }

        public bool Mkdirs()
        {
            if (Exists())
                return false;
            Directory.CreateDirectory(Path);
            return true;
        }

        public bool Mkdir() => ParentFile?.IsDirectory != false && Mkdirs();

        public bool CreateNewFile()
        {
            if (Exists())
                return false;
            // Unlike Java, the exists check and the creation are two separate steps rather than
            // one atomic step. A missing parent folder throws .NET's DirectoryNotFoundException
            // instead of Java.IO.IOException.
            System.IO.File.Create(Path).Dispose();
            return true;
        }

        public string[] List() => IsDirectory ? Directory.EnumerateFileSystemEntries(Path).Select(System.IO.Path.GetFileName).ToArray() : null;

        public File[] ListFiles() => List()?.Select(n => new File(this, n)).ToArray();

        /// <summary>
        /// Java throws when the argument is null. Here a null or a non-File argument is compared as
        /// a null path, which gives a positive result.
        /// </summary>
        public int CompareTo(object obj) => string.CompareOrdinal(Path, (obj as File)?.Path);

        public override string ToString() => Path;

        public override bool Equals(object obj) => obj is File f && f.Path == Path;

        /// <summary>
        /// The XOR constant matches Java's Unix hash. But .NET's string hash is not Java's
        /// String.hashCode and can change between runs.
        /// </summary>
        public override int GetHashCode() => Path.GetHashCode() ^ 1234321;
    }

    [Register("java/io/FileDescriptor", DoNotGenerateAcw = true)]
    public sealed partial class FileDescriptor : Java.Lang.Object
    {
        public FileDescriptor()
        {
        }

        internal FileDescriptor(string path)
        {
            Path = path;
        }

        /// <summary>The file this descriptor was opened on (stand-in detail).</summary>
        public string Path { get; }

        /// <summary>
        /// Java's valid() tells whether the descriptor is still open. This stub only checks that
        /// the file exists, so it stays true after the stream is closed.
        /// </summary>
        public bool Valid() => Path != null && System.IO.File.Exists(Path);
    }

    [Register("java/io/InputStream", DoNotGenerateAcw = true)]
    public abstract partial class InputStream : Java.Lang.Object, ICloseable
    {
        public abstract int Read();

        public virtual int Read(byte[] b, int off, int len)
        {
            int n = 0;
            for (int c; n < len && (c = Read()) >= 0; n++)
                b[off + n] = (byte)c;
            return n == 0 && len > 0 ? -1 : n;
        }

        public virtual int Read(byte[] b) => Read(b, 0, b.Length);

        public virtual void Close()
        {
        }
    }

    [Register("java/io/OutputStream", DoNotGenerateAcw = true)]
    public abstract partial class OutputStream : Java.Lang.Object, ICloseable
    {
        public abstract void Write(int b);

        public virtual void Write(byte[] b, int off, int len)
        {
            for (int i = 0; i < len; i++)
                Write(b[off + i]);
        }

        public virtual void Write(byte[] b) => Write(b, 0, b.Length);

        public virtual void Flush()
        {
        }

        public virtual void Close()
        {
        }
    }

    [Register("java/io/Closeable", "", "Java.IO.ICloseableInvoker")]
    public partial interface ICloseable : IJavaObject
    {
        void Close();
    }

    [Register("java/io/FileInputStream", DoNotGenerateAcw = true)]
    public partial class FileInputStream : InputStream
    {
        readonly Stream stream;

        public FileInputStream(File file)
            : this(file?.Path)
        {
        }

        public FileInputStream(string name)
        {
            if (name == null || !System.IO.File.Exists(name))
                throw new FileNotFoundException(name + " (No such file or directory)");
            stream = System.IO.File.OpenRead(name);
            FD = new FileDescriptor(name);
        }

        public FileDescriptor FD { get; }

        public override int Read() => stream.ReadByte();

        public override int Read(byte[] b, int off, int len)
        {
            int n = stream.Read(b, off, len);
            return n == 0 && len > 0 ? -1 : n;
        }

        public override void Close() => stream.Dispose();
    }

    [Register("java/io/IOException", DoNotGenerateAcw = true)]
    public partial class IOException : Java.Lang.Exception
    {
        public IOException() { }
        public IOException(string message) : base(message) { }
        public IOException(string message, Java.Lang.Throwable cause) : base(message, cause) { }
        public IOException(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    [Register("java/io/FileNotFoundException", DoNotGenerateAcw = true)]
    public partial class FileNotFoundException : IOException
    {
        public FileNotFoundException() { }
        public FileNotFoundException(string message) : base(message) { }
        public FileNotFoundException(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
