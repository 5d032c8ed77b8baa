/*
 * Models one printer paper source as a raw kind plus a name. Raw kinds equal to Custom or
 * numerically 256 and above are reported as Custom through Kind. Equality and hashing look only at
 * RawKind, so two sources with different names but the same raw kind are treated as equal.
 */
using System.Drawing.Printing;
using System.ComponentModel;
namespace Privivan.Drawing.Printing
{
    public sealed class PrinterPaperSource
    {
        public const PaperSourceKind DefaultPaperSourceKind = PaperSourceKind.FormSource;

        [DefaultValue(PaperSourceKind.FormSource)]
        public PaperSourceKind RawKind { get; private set; } = PaperSourceKind.FormSource;

        /// <summary>
        /// Both values are stored exactly as given; neither the kind's range nor a null name is
        /// checked.
        /// </summary>
        public PrinterPaperSource(PaperSourceKind intKind, string strSourceName)
        {
            RawKind = intKind;
            SourceName = strSourceName;
        }

        /// <summary>
        /// Get the kind of this source; custom sources report Custom.
        /// </summary>
        public PaperSourceKind Kind => IsCustom ? PaperSourceKind.Custom : RawKind;

        public bool IsCustom
        {
            get
            {
                PaperSourceKind kind = RawKind;
                // For example, a raw kind of 260 counts as custom, so Kind reports Custom while
                // RawKind still holds 260.
                return kind == PaperSourceKind.Custom || (int)kind >= 256;
            }
        }
        /// <summary>
        /// Get the source name of this source.
        /// </summary>
        public string SourceName { get; private set; }
        public override string ToString()
        {
            return "[" + GetType().Name + " " + SourceName + " Kind=" + Kind.ToString() + "]";
        }
        public override int GetHashCode()
        {
            // This uses only RawKind, which matches what the equality operator compares, so equal
            // sources hash alike.
            return (int)RawKind;
        }
        public override bool Equals(object obj)
        {
            PrinterPaperSource objVal= obj as PrinterPaperSource;
            // This defers to the overloaded operators, so a null argument or one that is not a
            // PrinterPaperSource yields false.
            return (null) != objVal && (this == objVal);
        }
        public static bool operator == (PrinterPaperSource objValue1,PrinterPaperSource objValue2)
        {
            if (ReferenceEquals(objValue1,objValue2))
            {
                return true;
            }
            // These null tests call this same operator again, where ReferenceEquals returns true
            // for two nulls, so the recursion stops after one level.
            if (null == objValue1)
            {
                return false;
            }
            if (null == objValue2)
            {
                return false;
            }
            // SourceName plays no part in equality.
            return objValue1.RawKind == objValue2.RawKind;
        }
        public static bool operator != (PrinterPaperSource objValue1 , PrinterPaperSource objValue2)
        {
            return !(objValue1 == objValue2);
        }
    }
}
