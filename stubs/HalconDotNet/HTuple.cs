// Stand-in for HALCON's HTuple: a small working replacement holding ints, doubles and strings,
// with only the members that iCamera calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace HalconDotNet
{
    public class HTuple
    {
        internal readonly object[] Values;

        public HTuple()
        {
            Values = new object[0];
        }
        internal HTuple(IEnumerable<object> values)
        {
            Values = values.ToArray();
        }
        public HTuple(int value) : this(new object[] { (long)value }) { }
        public HTuple(long value) : this(new object[] { value }) { }
        public HTuple(double value) : this(new object[] { value }) { }
        public HTuple(string value) : this(new object[] { value }) { }
        public HTuple(IntPtr value) : this(new object[] { value.ToInt64() }) { }
        public HTuple(params double[] values) : this(values.Select(v => (object)v)) { }
        public HTuple(params int[] values) : this(values.Select(v => (object)(long)v)) { }

        public static implicit operator HTuple(int value) { return new HTuple(value); }
        public static implicit operator HTuple(long value) { return new HTuple(value); }
        public static implicit operator HTuple(double value) { return new HTuple(value); }
        public static implicit operator HTuple(string value) { return new HTuple(value); }
        public static implicit operator HTuple(IntPtr value) { return new HTuple(value); }
        public static implicit operator HTuple(double[] values) { return new HTuple(values); }
        public static implicit operator HTuple(int[] values) { return new HTuple(values); }
        public static explicit operator int(HTuple t) { return t.I; }
        public static explicit operator double(HTuple t) { return t.D; }

        public int Length { get { return Values.Length; } }

        public HTuple TupleLength()
        {
            return new HTuple(Values.Length);
        }

        public HTuple this[int index]
        {
            get
            {
                // Out-of-range reads throw HOperatorException in this stub, whereas HALCON's
                // HTuple raises its own tuple access exception, so a handler for that type will
                // not see these.
                if (index < 0 || index >= Values.Length)
                    throw new HOperatorException("HTuple index " + index + " out of range");
                return new HTuple(new object[] { Values[index] });
            }
        }
        public HTuple this[HTuple index] { get { return this[index.I]; } }

        public double D { get { return ToDouble(First()); } }
        public int I { get { return (int)Math.Round(ToDouble(First())); } }
        public long L { get { return (long)Math.Round(ToDouble(First())); } }
        public string S { get { return Convert.ToString(First(), CultureInfo.InvariantCulture); } }
        public double[] DArr { get { return Values.Select(ToDouble).ToArray(); } }

        private object First()
        {
            if (Values.Length == 0)
                throw new HOperatorException("empty HTuple has no value");
            return Values[0];
        }
        internal static double ToDouble(object v)
        {
            if (v is string)
                return double.Parse((string)v, CultureInfo.InvariantCulture);
            return Convert.ToDouble(v, CultureInfo.InvariantCulture);
        }
        internal bool IsString(int index)
        {
            return Values[index] is string;
        }

        private static HTuple Arith(HTuple a, HTuple b, Func<double, double, double> op, Func<long, long, long> iop)
        {
            int n = Math.Max(a.Length, b.Length);
            if (a.Length != 1 && b.Length != 1 && a.Length != b.Length)
                throw new HOperatorException("HTuple lengths do not match");
            var result = new object[n];
            for (int i = 0; i < n; i++)
            {
                object x = a.Values[a.Length == 1 ? 0 : i], y = b.Values[b.Length == 1 ? 0 : i];
                if (x is long && y is long && iop != null)
                    result[i] = iop((long)x, (long)y);
                else
                    result[i] = op(ToDouble(x), ToDouble(y));
            }
            return new HTuple(result);
        }
        public static HTuple operator +(HTuple a, HTuple b) { return Arith(a, b, (x, y) => x + y, (x, y) => x + y); }
        public static HTuple operator -(HTuple a, HTuple b) { return Arith(a, b, (x, y) => x - y, (x, y) => x - y); }
        public static HTuple operator *(HTuple a, HTuple b) { return Arith(a, b, (x, y) => x * y, (x, y) => x * y); }
        public static HTuple operator /(HTuple a, HTuple b) { return Arith(a, b, (x, y) => x / y, (x, y) => x / y); }

        private static int Compare(HTuple a, HTuple b)
        {
            return a.D.CompareTo(b.D);
        }
        public static bool operator <(HTuple a, HTuple b) { return Compare(a, b) < 0; }
        public static bool operator >(HTuple a, HTuple b) { return Compare(a, b) > 0; }
        public static bool operator <=(HTuple a, HTuple b) { return Compare(a, b) <= 0; }
        public static bool operator >=(HTuple a, HTuple b) { return Compare(a, b) >= 0; }

        public override string ToString()
        {
            return "[" + string.Join(",", Values.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture))) + "]";
        }
    }
}
