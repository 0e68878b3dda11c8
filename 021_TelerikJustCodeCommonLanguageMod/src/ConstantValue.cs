/*
 * Packs a compile-time constant into one long plus one string. Integers and booleans are stored as
 * their numeric value, floating-point and decimal values as the bit pattern of a double, and
 * strings in the separate string field. Each accessor simply reinterprets the same long, so the
 * reader must pick the one that matches the stored kind. Three static markers stand for no value,
 * a default value and null.
 */
using System;

namespace Telerik.JustCode.CommonLanguageModel
{
    public struct ConstantValue
    {
        private bool isNone;
        private bool isDefault;
        private long value;
        private string stringValue;

        /// <summary>
        /// None, Default and Null differ from each other and from ordinary values only in their
        /// flags or in the marker string held in stringValue.
        /// </summary>
        public static ConstantValue None 
                    = new ConstantValue { 
                        value = 0, 
                        stringValue = null, 
                        isNone 
                        = true, 
                        isDefault = false 
                    };

        public static ConstantValue Default = new ConstantValue
        {
            value = 0,
            stringValue = null,
            isNone = false,
            isDefault = true
        };

        /// <summary>
        /// Null is told apart by its marker string, so a string constant built from that same text
        /// compares equal to it.
        /// </summary>
        public static ConstantValue Null = new ConstantValue
        {
            value = 0,
            stringValue = "__null",
            isNone = false,
            isDefault = false
        };

        public ConstantValue(string value)
        {
            this.stringValue = value;
            this.value = 0;
            this.isNone = false;
            this.isDefault = false;
        }

        public ConstantValue(bool b)
        {
            this.value = b ? 1 : 0;
            this.isNone = false;
            this.stringValue = null;
            this.isDefault = false;
        }

        public ConstantValue(double d)
        {
            // Stores the raw bits of the double, so DoubleValue gives back exactly the double that
            // was passed in.
            this.value = BitConverter.DoubleToInt64Bits(d);
            this.isNone = false;
            this.stringValue = null;
            this.isDefault = false;
        }

        public ConstantValue(decimal d)
        {
            // The decimal is first converted to the nearest double, and DoubleValue returns that
            // double.
            this.value = BitConverter.DoubleToInt64Bits(((double)d));
            this.isNone = false;
            this.stringValue = null;
            this.isDefault = false;
        }

        public ConstantValue(float f)
        {
            // The float widens to double without change, and FloatValue narrows it back.
            this.value = BitConverter.DoubleToInt64Bits(((double)f));
            this.isNone = false;
            this.stringValue = null;
            this.isDefault = false;
        }

        public ConstantValue(int i)
        {
            this.value = i;
            this.isNone = false;
            this.stringValue = null;
            this.isDefault = false;
        }

        public ConstantValue(long l)
        {
            this.value = l;
            this.isNone = false;
            this.stringValue = null;
            this.isDefault = false;
        }

        public ConstantValue(ulong l)
        {
            // The cast keeps the bits: ulong.MaxValue reads back as -1 through LongValue but
            // unchanged through ULongValue.
            this.value = (long)l;
            this.isNone = false;
            this.stringValue = null;
            this.isDefault = false;
        }

        public bool IsNone
        {
            get
            {
                return this.isNone;
            }
        }

        public int IntValue
        {
            get
            {
                // Keeps the low 32 bits, so a long outside the Int32 range comes back altered.
                return (int)this.value;
            }
        }

        public long LongValue
        {
            get
            {
                return this.value;
            }
        }

        public ulong ULongValue
        {
            get
            {
                return (ulong)value;
            }
        }

        public bool BoolValue
        {
            get
            {
                return value != 0;
            }
        }

        public double DoubleValue
        {
            get
            {
                return BitConverter.Int64BitsToDouble(value);
            }
        }

        public string StringValue
        {
            get
            {
                return this.stringValue;
            }
        }

        public float FloatValue
        {
            get
            {
                return (float)BitConverter.Int64BitsToDouble(value);
            }
        }

        public static bool operator ==(ConstantValue a, ConstantValue b)
        {
            // The source type is not stored, so new ConstantValue(true), new ConstantValue(1) and
            // new ConstantValue(1L) are all equal. If either side is Default the result is false,
            // even for Default against itself.
            return a.value == b.value && a.isNone == b.isNone && a.stringValue == b.stringValue && !a.isDefault && !b.isDefault;
        }

        public static bool operator !=(ConstantValue a, ConstantValue b)
        {
            return !(a == b);
        }

        public override int GetHashCode()
        {
            // Truncates the long and ignores the string, so all string constants share one hash.
            // Values that are equal under == still hash alike.
            return (int)value;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is ConstantValue))
            {
                return false;
            }
            ConstantValue other = (ConstantValue)obj;
            return this == other;
        }
    }
}
