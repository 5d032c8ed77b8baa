/*
 * Caches fonts so each combination of family name (case-insensitive), size, style and unit is
 * created once and then shared. The manager owns every font it hands out; on disposal it disposes
 * their collection, whose overrides mark every item for disposal.
 */
using SD = System.Drawing;
using SR = System.Runtime;
using Privivan.Drawing;
using System;
using System.Collections.Concurrent;

namespace Privivan.Diagram {
	public sealed class TomFontCollection: Privivan.Collections.ListBase<TomFont> {
		public TomFontCollection() {
		}

		public TomFontCollection(int intCapacity)
				: base(intCapacity) {
		}

		protected override bool ShouldDisposeItem(TomFont objItem) {
			return true;
		}

		protected override bool DisposeItems => true;
	}

	public class TomFontManager: DisposableObject {
		private TomFontCollection m_objFonts;

		/// <summary>
		/// Searches the list in order and compares sizes with FloatUtility.Equals rather than ==.
		/// </summary>
		public bool TryGetFont(string strFamilyName, float fltSize, SD::FontStyle intStyle, SD::GraphicsUnit intUnit, out TomFont objOutFont) {
			if (m_objFonts != null) {
				for (int i = 0; i < m_objFonts.Count; i++) {
					TomFont font = m_objFonts[i];
					if (string.Equals(font.FamilyName, strFamilyName, System.StringComparison.InvariantCultureIgnoreCase)
							&& FloatUtility.Equals(font.Size, fltSize)
							&& font.Style == intStyle
							&& font.Unit == intUnit) {
						objOutFont = font;
						return true;
					}
				}
			}

			objOutFont = null;
			return false;
		}

		public TomFont GetFont(SD::Font objSystemFont) {
			return this.GetFont(objSystemFont.Name, objSystemFont.Size, objSystemFont.Style, objSystemFont.Unit);
		}

		/// <summary>
		/// On a miss, creates the font with this manager as owner and stores it, making the list on
		/// first use, so later equal requests return the same instance.
		/// </summary>
		public TomFont GetFont(string strFamilyName, float fltSize, SD::FontStyle intStyle, SD::GraphicsUnit intUnit = SD::GraphicsUnit.Point) {
			if (!TryGetFont(strFamilyName, fltSize, intStyle, intUnit, out TomFont result)) {
				result = new TomFont(this, strFamilyName, fltSize, intStyle, intUnit);

				if (m_objFonts == null) {
					m_objFonts = new TomFontCollection(1);
				}

				m_objFonts.Add(result);
			}
			return result;
		}

		protected override void Dispose(bool bIsDisposing) {
			if (!this.IsDisposed) {
				// Only the disposing path releases the fonts; the finalizer path leaves managed
				// objects alone.
				if (bIsDisposing && m_objFonts != null) {
					m_objFonts.Dispose();
					m_objFonts = null;
				}
			}
			base.Dispose(bIsDisposing);
		}
	}
}
