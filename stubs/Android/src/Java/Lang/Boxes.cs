// Stand-in for Mono.Android's Java.Lang value classes (String, ICharSequence, Number, Integer, Long,
// Float, Double, Boolean) holding their value on the managed side.
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    [Register("java/lang/CharSequence", "", "Java.Lang.ICharSequenceInvoker")]
    public partial interface ICharSequence : IJavaObject
    {
        char CharAt(int index);
        int Length();
        ICharSequence SubSequenceFormatted(int start, int end);
        string ToString();
    }

    [Register("java/lang/String", DoNotGenerateAcw = true)]
    public sealed partial class String : Object, ICharSequence, IComparable
    {
        readonly string value;

        public String(string value)
        {
            this.value = value ?? "";
        }

        public String(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
            value = JavaSide.Resolve(handle)?.ToString() ?? "";
        }

        public char CharAt(int index) => value[index];
        public int Length() => value.Length;
        public ICharSequence SubSequenceFormatted(int start, int end) => new String(value.Substring(start, end - start));
        /// <summary>
        /// A null argument compares as greater here, because CompareOrdinal puts null first,
        /// whereas Java's compareTo throws; any other object is compared by its ToString text.
        /// </summary>
        public int CompareTo(object obj) => string.CompareOrdinal(value, obj?.ToString());
        public override string ToString() => value;
        public override bool Equals(object obj) => obj is String s && s.value == value;
        public override int GetHashCode() => value.GetHashCode();
    }

    [Register("java/lang/Number", DoNotGenerateAcw = true)]
    public abstract partial class Number : Object
    {
        protected Number() { }
        protected Number(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public abstract double DoubleValue();
        public virtual int IntValue() => (int)DoubleValue();
        public virtual long LongValue() => (long)DoubleValue();
        public virtual float FloatValue() => (float)DoubleValue();
        /// <summary>
        /// Text comes from the double value in invariant form, so Double(1.0) gives "1" where
        /// Java's toString gives "1.0", and Float(0.1f) gives the widened double's digits,
        /// "0.10000000149011612", where Java gives "0.1".
        /// </summary>
        public override string ToString() => DoubleValue().ToString(System.Globalization.CultureInfo.InvariantCulture);
        public override bool Equals(object obj) => obj?.GetType() == GetType() && ((Number)obj).DoubleValue() == DoubleValue();
        public override int GetHashCode() => DoubleValue().GetHashCode();
    }

    [Register("java/lang/Integer", DoNotGenerateAcw = true)]
    public sealed partial class Integer : Number
    {
        readonly int value;
        public Integer(int value) { this.value = value; }
        public static Integer ValueOf(int i) => new Integer(i);
        public static string ToHexString(int i) => i.ToString("x");
        public override int IntValue() => value;
        public override long LongValue() => value;
        public override double DoubleValue() => value;
        public override string ToString() => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    [Register("java/lang/Long", DoNotGenerateAcw = true)]
    public sealed partial class Long : Number
    {
        readonly long value;
        public Long(long value) { this.value = value; }
        public static Long ValueOf(long l) => new Long(l);
        public override long LongValue() => value;
        public override int IntValue() => (int)value;
        public override double DoubleValue() => value;
        public override string ToString() => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    [Register("java/lang/Float", DoNotGenerateAcw = true)]
    public sealed partial class Float : Number
    {
        readonly float value;
        public Float(float value) { this.value = value; }
        public static Float ValueOf(float f) => new Float(f);
        public override float FloatValue() => value;
        public override double DoubleValue() => value;
    }

    [Register("java/lang/Double", DoNotGenerateAcw = true)]
    public sealed partial class Double : Number
    {
        readonly double value;
        public Double(double value) { this.value = value; }
        public static Double ValueOf(double d) => new Double(d);
        public override double DoubleValue() => value;
    }

    [Register("java/lang/Boolean", DoNotGenerateAcw = true)]
    public sealed partial class Boolean : Object
    {
        readonly bool value;
        public Boolean(bool value) { this.value = value; }
        public static Boolean ValueOf(bool b) => new Boolean(b);
        public bool BooleanValue() => value;
        public override string ToString() => value ? "true" : "false";
        public override bool Equals(object obj) => obj is Boolean b && b.value == value;
        public override int GetHashCode() => value.GetHashCode();
    }
}
