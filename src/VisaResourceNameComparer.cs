using System;
using System.Collections;

namespace Agilent.TMFramework.InstrumentIO
{
    public sealed class VisaResourceNameComparer : IComparer
    {
        #region IComparer Members

        /// <summary>Gets the default instance of the <see cref="VisaResourceNameComparer"/> object.</summary>
        /// <value>The default VISA resource name comparer.</value>
        public static VisaResourceNameComparer Default
        {
            // Each call returns a new instance. The comparer holds no state, so instances are
            // interchangeable.
            get { return new VisaResourceNameComparer(); }
        }

        /// <summary>Compares two VISA resource names.</summary>
        /// <param name="a">The first VISA resource name to compare.</param>
        /// <param name="b">The second VISA resource name to compare.</param>
        /// <returns>a negative number if a is less than b, zero if a equals b, or a positive number if a is greater than b.</returns>
        /// <remarks>
        ///   <para><see cref="VisaResourceNameComparer"/> ignores case in comparisons.</para>
        ///	  <para>
        ///	    <see cref="VisaResourceNameComparer">VisaResourceNameComparer</see> considers the names in
        ///	    the order of their address segments; numeric segments are compared as numbers.
        ///	  </para>
        ///	  <para>
        ///	    For example, GPIB0::2::INSTR is less than GPIB0::10::INSTR; GPIB0::2::INSTR is less than GPIB1::2::INSTR.
        ///	  </para>
        ///   <para>The "INSTR" suffix of a non-alias VISA instrument resource name is optional and is ignored
        ///   in the comparison.</para>
        /// </remarks>
        public int Compare(object a, object b)
        {
            // A null sorts before any name; two nulls are equal.
            if (a == null)
                return (b == null) ? 0 : -1;
            if (b == null)
                return 1;

            // Non-null arguments that are not strings raise ArgumentException rather than being
            // compared.
            string nameA = a as string;
            if (nameA == null)
            {
                throw new ArgumentException(SR.GetString(SR.VisaResComparerArgEx_TypeNotString, "a"));
            }

            string nameB = b as string;
            if (nameB == null)
            {
                throw new ArgumentException(SR.GetString(SR.VisaResComparerArgEx_TypeNotString, "b"));
            }

            // Just in case, remove superfluous "INSTR" suffix.
            if ((VisaResourceName.GetResourceTypeOfNonAlias(nameA) == VisaResourceType.Instr) &&
                nameA.ToUpper().EndsWith("INSTR"))
                nameA = nameA.Substring(0, nameA.Length - 5);
            // The five characters "INSTR" are cut only when the name is an Instr resource, so
            // "GPIB0::2::INSTR" and "GPIB0::2::" then compare as equal.
            if ((VisaResourceName.GetResourceTypeOfNonAlias(nameB) == VisaResourceType.Instr) &&
                nameB.ToUpper().EndsWith("INSTR"))
                nameB = nameB.Substring(0, nameB.Length - 5);

            // Segment resource name addresses according to their separators.
            string[] segmentsA = VisaResourceName.SegmentNonAliasAddress(nameA);
            string[] segmentsB = VisaResourceName.SegmentNonAliasAddress(nameB);

            // A name with no address segments sorts before any other name; two such names are equal.
            if (segmentsA.Length == 0)
                return (segmentsB.Length == 0) ? 0 : -1;
            if (segmentsB.Length == 0)
                return 1;

            // Compare the resource name address segments.
            // If the name segments are both numeric, then compare them as integers.
            // Otherwise, compare them ignoring case.
            for (int i = 0; i < segmentsA.Length; i++)
            {
                // a still has segments left but b has run out, so when all earlier segments
                // matched the longer name sorts after.
                if (i >= segmentsB.Length)
                    return 1;

                int result;
                // Both segments are all digits, so they are compared by value: "2" comes before
                // "10" even though text order puts "10" first.
                if (IsNumber(segmentsA[i]) && IsNumber(segmentsB[i]))
                {
                    int numberA, numberB;
                    // If int.Parse throws, for example on a digit run too long for int, the
                    // exception is swallowed and the segments fall through to the case-insensitive
                    // text comparison below.
                    try
                    {
                        numberA = int.Parse(segmentsA[i]);
                        numberB = int.Parse(segmentsB[i]);

                        result = numberA.CompareTo(numberB);
                        if (result != 0)
                            return result;
                    }
                    catch
                    {
                    }
                }

                // Numeric segments that compare equal as numbers also reach this line. So "02" and
                // "2" still differ here, with "02" sorting first.
                result = string.Compare(segmentsA[i], segmentsB[i], true);
                if (result != 0)
                    return result;
            }

            // Every segment of a matched, and b still has more, so the shorter name a sorts first.
            if (segmentsB.Length > segmentsA.Length)
                return -1;

            return 0;
        }

        private bool IsNumber(string s)
        {
            // Every character must satisfy char.IsDigit, which accepts Unicode decimal digits as
            // well as ASCII. An empty string also counts as a number.
            foreach (char c in s)
            {
                if (!char.IsDigit(c))
                    return false;
            }
            return true;
        }
		
        #endregion
    }
}
