/*
 * Tests the enum helpers against three sample enums. They cover setting flags, choosing a default
 * value, finding an Unknown member, listing browsable values, parsing text and converting to and
 * from the underlying number. The enums cover an attribute default, a zero member with a hidden
 * flag, and an enum with neither a default attribute nor a zero member.
 */
using System;
using System.ComponentModel;
using Privivan;
using Xunit;

namespace ImagePrint.Tests
{
    public class EnumUtilityTests
    {
        [Flags]
        public enum ETestFlags
        {
            None = 0,
            First = 1,
            Second = 2,
            /// <summary>
            /// Marked not browsable, so GetBrowsableValues leaves this member out.
            /// </summary>
            [Browsable(false)]
            Hidden = 4
        }

        /// <summary>
        /// The attribute names Medium, so it is chosen over Low, the first member. Unknown is
        /// matched by TryGetUnknownValue.
        /// </summary>
        [DefaultValue(EWithDefault.Medium)]
        public enum EWithDefault
        {
            Low = 1,
            Medium = 2,
            Unknown = 99
        }

        /// <summary>
        /// Neither a DefaultValue attribute nor a zero member, which forces the last fallback.
        /// </summary>
        public enum EWithoutZero
        {
            Small = 3,
            Large = 7
        }

        [Fact]
        public void SetFlagSetsAndClearsOnlyTheGivenBits()
        {
            ETestFlags intFlags = ETestFlags.First;

            // SetFlag changes the variable through ref. Setting ORs in the given bits and clearing
            // masks them out, so First survives the first call.
            EnumUtility.SetFlag(ref intFlags, ETestFlags.Second, true);
            Assert.Equal(ETestFlags.First | ETestFlags.Second, intFlags);

            EnumUtility.SetFlag(ref intFlags, ETestFlags.First, false);
            Assert.Equal(ETestFlags.Second, intFlags);
        }

        [Fact]
        public void DefaultValueComesFromTheAttributeElseZeroElseTheFirstMember()
        {
            Assert.Equal(EWithDefault.Medium, EnumUtility.GetDefaultValue(typeof(EWithDefault)));
            Assert.Equal(ETestFlags.None, EnumUtility.GetDefaultValue(typeof(ETestFlags)));
            // GetDefaultValue still falls back to the first member, Small. TryGetDefaultValue
            // reports false because neither the attribute nor a zero member supplied one.
            Assert.Equal(EWithoutZero.Small, EnumUtility.GetDefaultValue(typeof(EWithoutZero)));
            Assert.False(EnumUtility.TryGetDefaultValue(typeof(EWithoutZero), out object objValue));
        }

        [Fact]
        public void UnknownValueAndBrowsableValuesFollowTheMembers()
        {
            Assert.True(EnumUtility.TryGetUnknownValue(typeof(EWithDefault), out object objUnknown));
            Assert.Equal(EWithDefault.Unknown, objUnknown);
            // ETestFlags has no member named Unknown.
            Assert.False(EnumUtility.TryGetUnknownValue(typeof(ETestFlags), out objUnknown));
            // Hidden (4) is missing, and the rest come back in value order.
            Assert.Equal(new object[] { ETestFlags.None, ETestFlags.First, ETestFlags.Second }, EnumUtility.GetBrowsableValues(typeof(ETestFlags)));
        }

        [Fact]
        public void TryParseAndConversionsUseTheUnderlyingValues()
        {
            // Parsing ignores case and ORs comma-separated names: first, second gives 1 | 2. A
            // name that is not a member makes TryParse return false.
            Assert.True(EnumUtility.TryParse(typeof(ETestFlags), "first, second", out object objParsed));
            Assert.Equal(ETestFlags.First | ETestFlags.Second, objParsed);
            Assert.False(EnumUtility.TryParse(typeof(ETestFlags), "Third", out objParsed));
            // Medium's underlying value is 2, and 1 maps back to Low.
            Assert.Equal(2, EnumUtility.ConvertToBase(EWithDefault.Medium));
            Assert.Equal(EWithDefault.Low, EnumUtility.ConvertToEnum(typeof(EWithDefault), 1));
        }
    }
}
