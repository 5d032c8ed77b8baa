/*
 * Defines the fixed set of selectable print ranges, each pairing an EPrintRange value with the
 * resource name of its description. The constructor is private, so the only instances are the
 * static fields AllPages and SomePages, and those can be compared by reference. Text comes from
 * two separate lookups: GetDescription reads the description resource, while ToString reads the
 * enum-value resource for Range.
 */
using System;
using System.Globalization;
using Privivan.Collections;
using Privivan.Resource;

namespace Privivan.Drawing
{
    public sealed class PrintRange : IItemWithEnumValue<EPrintRange>
    {
        #region Constructors

        /// <summary>
        /// Private so that callers pick one of the static instances rather than creating new ones.
        /// </summary>
        private PrintRange(EPrintRange intRange, string strDescriptionResourceName)
        {
            Range = intRange;
            DescriptionResourceName = strDescriptionResourceName;
        }

        #endregion

        #region Properties

        public EPrintRange Range { get; private set; }

        /// <summary>
        /// 描述資源的字串名稱。
        /// </summary>
        public string DescriptionResourceName { get; private set; }

        #endregion

        #region Miscellaneous

        /// <summary>
        /// 取得螢幕顯示名稱
        /// </summary>
        public string GetDescription(CultureInfo objCulture)
        {
            // Looks up DescriptionResourceName through UIResourceManager, keyed by the PrintRange
            // type.
            return UIResourceManager.GetString<PrintRange>(DescriptionResourceName);
        }

        /// <summary>
        /// The explicit interface implementation exposes Range to code that handles items
        /// generically by their enum value.
        /// </summary>
        EPrintRange IItemWithEnumValue<EPrintRange>.Value => Range;

        public override string ToString()
        {
            return ToString(CultureInfo.CurrentCulture);
        }

        public string ToString(CultureInfo objCulture, EStringResourceOptions intOptions = EStringResourceOptions.None)
        {
            // This text comes from the enum value itself, not from DescriptionResourceName.
            return EnumValueResourceManagerUtility.GetString(Range, objCulture, intOptions);
        }

        #endregion

        /// <summary>
        /// 所有有支援的項目
        /// </summary>
        public static readonly EPrintRange[] PrintRangeArray = new[] { EPrintRange.AllPages, EPrintRange.SomePages };

        /// <summary>
        /// 列印檔案所有的頁面
        /// </summary>
        public static readonly PrintRange AllPages = new PrintRange(EPrintRange.AllPages, "all_pages_description");

        /// <summary>
        /// 列印檔案中之一部分的頁面
        /// </summary>
        public static readonly PrintRange SomePages = new PrintRange(EPrintRange.SomePages, "some_pages_description");

        /// <summary>
        /// 預設值
        /// </summary>
        public const EPrintRange DefaultPrintRange = EPrintRange.AllPages;

        /// <summary>
        /// Static fields initialize in textual order, so Default and DefaultArray must stay below
        /// AllPages and SomePages. Placed above them, they would capture null.
        /// </summary>
        public static readonly PrintRange Default = AllPages;

        /// <summary>
        /// 所有值之陣列
        /// </summary>
        public static readonly PrintRange[] DefaultArray = new[] { AllPages, SomePages };
    }
}
