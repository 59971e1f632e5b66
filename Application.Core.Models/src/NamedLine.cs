using System;

namespace Application.Core.Models
{
    /// <summary>
    /// Named lines for flagship panel
    /// </summary>
    public struct NamedLine : IConvertible, IComparable<NamedLine>, IComparable<int>, IEquatable<NamedLine>, IEquatable<int>
    {
        /// <summary>
        /// Physical Index that is used for wired line
        /// </summary>
        public int Index { get; }
        /// <summary>
        /// Index of line under prefix
        /// </summary>
        public int NamedIndex { get; }
        /// <summary>
        /// Line prefix like "A"
        /// </summary>
        public char LinePrefix { get; }

        /// <summary>
        /// The prefix steps by one letter every 8 lines. For example, index 11 gives 'A' + 10 / 8 =
        /// 'B' and a named index of 10 % 8 + 1 = 3, so the line is "B3". Index 0 yields "A0",
        /// because C# integer division truncates toward zero.
        /// </summary>
        public NamedLine(int index)
        {
            var namedLinePrefixCharCode = (int)'A' + (index - 1) / 8;
            this.Index = index;
            this.LinePrefix = (char)namedLinePrefixCharCode;
            // Lines from 1 to 8 named as 1 to 8, top range lower (9 to 16) named as 1 to 8
            this.NamedIndex = (Index - 1) % 8 + 1;
        }

        public override string ToString()
        {
            return String.Format("{0}{1}", LinePrefix, NamedIndex);
        }

        /// <summary>
        /// Mixes all three fields, so lines equal under Equals(NamedLine) get the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = 370954128;
            hashCode = hashCode * -1521134295 + Index.GetHashCode();
            hashCode = hashCode * -1521134295 + NamedIndex.GetHashCode();
            hashCode = hashCode * -1521134295 + LinePrefix.GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// Converting to int is implicit and gives the physical Index. Converting from int is
        /// explicit because it has to build the prefix and named index.
        /// </summary>
        public static implicit operator int(NamedLine nl)
        {
            return nl.Index;
        }

        public static explicit operator NamedLine(int i)
        {
            return new NamedLine(i);
        }

        /// <summary>
        /// Ordering uses only Index, so A8 sorts before B1.
        /// </summary>
        public int CompareTo(NamedLine other)
        {
            return this.Index.CompareTo(other.Index);
        }

        public int CompareTo(int other)
        {
            return this.Index.CompareTo(other);
        }

        /// <summary>
        /// A boxed int is compared with Index, so a NamedLine can equal an int.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is int)
            {
                int a = (int)obj;
                return this.Equals(a);
            }
            else if (obj is NamedLine)
            {
                NamedLine a = (NamedLine)obj;
                return this.Equals(a);
            }
            return false;
        }

        /// <summary>
        /// NamedIndex and LinePrefix are both derived from Index. In practice this comes down to
        /// comparing Index.
        /// </summary>
        public bool Equals(NamedLine other)
        {
            if (this.Index.Equals(other.Index))
            {
                if (this.NamedIndex.Equals(other.NamedIndex))
                {
                    if (this.LinePrefix.Equals(other.LinePrefix))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool Equals(int other)
        {
            return this.Index.Equals(other);
        }

        #region IConvertable

        /// <summary>
        /// Reports Int32, so Convert and formatting code treat this value as its Index.
        /// </summary>
        public TypeCode GetTypeCode()
        {
            return TypeCode.Int32;
        }

        public object ToType(Type conversionType, IFormatProvider provider)
        {
            return Convert.ChangeType(Index, conversionType, provider);
        }

        public bool ToBoolean(IFormatProvider provider)
        {
            return true;
        }

        /// <summary>
        /// Throws OverflowException when Index is outside 0..255.
        /// </summary>
        public byte ToByte(IFormatProvider provider)
        {
            return Convert.ToByte(Index);
        }

        /// <summary>
        /// Returns the prefix letter, not a char made from Index.
        /// </summary>
        public char ToChar(IFormatProvider provider)
        {
            return LinePrefix;
        }

        /// <summary>
        /// Convert.ToDateTime on an int throws InvalidCastException.
        /// </summary>
        public DateTime ToDateTime(IFormatProvider provider)
        {
            return Convert.ToDateTime(Index);
        }

        public decimal ToDecimal(IFormatProvider provider)
        {
            return Convert.ToDecimal(Index);
        }

        public double ToDouble(IFormatProvider provider)
        {
            return Convert.ToSingle(Index);
        }

        public short ToInt16(IFormatProvider provider)
        {
            return Convert.ToInt16(Index);
        }

        public int ToInt32(IFormatProvider provider)
        {
            return Convert.ToInt32(Index);
        }

        public long ToInt64(IFormatProvider provider)
        {
            return Convert.ToInt64(Index);
        }

        /// <summary>
        /// Throws OverflowException when Index is outside -128..127.
        /// </summary>
        public sbyte ToSByte(IFormatProvider provider)
        {
            return Convert.ToSByte(Index);
        }

        public float ToSingle(IFormatProvider provider)
        {
            return Convert.ToSingle(Index);
        }

        /// <summary>
        /// Ignores the provider and gives the "B3" style name.
        /// </summary>
        public string ToString(IFormatProvider provider)
        {
            return ToString();
        }

        public ushort ToUInt16(IFormatProvider provider)
        {
            return Convert.ToUInt16(Index);
        }

        public uint ToUInt32(IFormatProvider provider)
        {
            return Convert.ToUInt32(Index);
        }

        public ulong ToUInt64(IFormatProvider provider)
        {
            return Convert.ToUInt64(Index);
        }

        #endregion
    }
}
