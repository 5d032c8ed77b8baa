/*
 * Asynchronous autocomplete source that remembers the last fetched results and reuses them for
 * later text that contains the text they were fetched for. PopulateItemsAsync clears the cache and
 * asks the subclass's PopulateCache for fresh items. When PopulateCache returns true, it stores a
 * copy of those items together with the search text. IsAsync then answers false for covering text,
 * and the synchronous PopulateItems filters the cached items instead. Optional static items are
 * added ahead of either set.
 */
using System;
using System.Collections;
using Privivan.Runtime;

namespace Privivan.Ui.Forms
{
	public abstract class CachedAsyncAutoCompleteSourceBase : AsyncAutoCompleteSourceBase
	{
		#region <<  Private fields  >>

		private AutoCompleteItemCollection m_objCache;
		private string m_strCacheText;

		#endregion

		#region <<  Constructors/Destructor >>

		public CachedAsyncAutoCompleteSourceBase()
		{ }

		public CachedAsyncAutoCompleteSourceBase(IList objStaticItems)
		{
			this.StaticItems = objStaticItems;
		}

		#endregion

		#region <<  Members  >>

		public IList StaticItems { get; set; }

		/// <summary>
		/// Populate the result collection
		/// </summary>
		/// <param name="objResult"></param>
		/// <param name="strText"></param>
		/// <param name="objTextRange"></param>
		/// <param name="intCompareType"></param>
		/// <returns>The new selected index</returns>
		public sealed override int PopulateItems(AutoCompleteItemCollection objResult, string strText, AutoCompleteTextRange objTextRange, EAutoCompleteCompareType intCompareType)
		{
			int intSelectedIndex = 0;

			IList objStaticItems = this.StaticItems;
			if (objStaticItems != null)
			{
				intSelectedIndex = PopulateItemsFromList(objResult, objStaticItems, strText, objTextRange, intCompareType);
			}

			//If we can use the cached items use them.
			if (this.UseCache(strText))
			{
				// The cached items are filtered again with the current text, so typing "app" after
				// "ap" narrows the earlier results locally. The returned index is the one from
				// this pass over the cache.
				intSelectedIndex = PopulateItemsFromList(objResult, m_objCache, strText, objTextRange, intCompareType);
			}

			return intSelectedIndex;
		}

		public sealed override int PopulateItemsAsync(AutoCompleteItemCollection objResult, string strText, AutoCompleteTextRange objTextRange, EAutoCompleteCompareType intCompareType)
		{
			int intSelectedIndex = 0;
			bool bFoundSelected = false;

			IList objStaticItems = this.StaticItems;
			if (objStaticItems != null)
			{
				intSelectedIndex = PopulateItemsFromList(objResult, objStaticItems, strText, objTextRange, intCompareType);
			}

			// The cache is cleared before fetching. A PopulateCache that declines caching, or
			// throws, therefore leaves no earlier results behind.
			m_objCache = null;
			m_strCacheText = null;

			AutoCompleteItemCollection objItemsBuffer = new AutoCompleteItemCollection();
			bool bUseCache = this.PopulateCache(objItemsBuffer, strText, objTextRange, intCompareType);

			// Fetched items are not filtered through Compare here; each one is added as it is. The
			// selection becomes the first fetched item whose text starts with the search text.
			for (int i = 0; i < objItemsBuffer.Count; ++i)
			{
				object objItem = objItemsBuffer[i];
				objResult.Add(objItem);

				AutoCompleteUtility.UpdateSelectedIndex(objResult, objItem, strText, ref intSelectedIndex, ref bFoundSelected);
			}

			if (bUseCache)
			{
				m_objCache = new AutoCompleteItemCollection(objResult.Count);
				// Only the fetched items are copied, not the static items ahead of them in
				// objResult.
				for (int i = 0; i < objItemsBuffer.Count; ++i)
				{
					object objItem = objItemsBuffer[i];
					m_objCache.Add(objItem);
				}

				m_strCacheText = strText;
			}

			return intSelectedIndex;
		}

		/// <summary>
		/// The cache applies when the new text contains the cached text anywhere, ignoring case.
		/// Cached "ap" serves both "app" and "map", and empty text never uses the cache.
		/// </summary>
		private bool UseCache(string strSearchText)
		{
			return m_objCache != null && !string.IsNullOrEmpty(m_strCacheText) && !string.IsNullOrEmpty(strSearchText) && strSearchText.IndexOf(m_strCacheText, StringComparison.OrdinalIgnoreCase) >= 0;
		}

		public override bool IsAsync(string strText)
		{
			if (this.UseCache(strText))
				return false;

			return base.IsAsync(strText);
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (!this.IsDisposed)
			{
				if (bIsDisposing)
				{
					m_objCache = null;
					m_strCacheText = null;
				}
			}

			base.Dispose(bIsDisposing);
		}

		protected abstract bool PopulateCache(AutoCompleteItemCollection objResult, string strText, AutoCompleteTextRange objTextRange, EAutoCompleteCompareType intCompareType);
		#endregion
	}
}
