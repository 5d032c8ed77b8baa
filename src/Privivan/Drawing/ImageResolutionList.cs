/*
 * Keeps a cache of power-of-two sized bitmaps for one metafile or bitmap, so drawing can use a
 * copy near the size it takes on screen. Rank r stands for a side of 2^r pixels. Ranks run from 5
 * (32 px) up to a maximum fixed in the constructor, and slot r - 5 holds that rank's bitmap.
 * GetImage maps the transformed draw bounds to a rank and fills an empty slot by downscaling the
 * next larger cached bitmap, building the maximum-rank bitmap first when none exists. In all other
 * cases it hands back the original image.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;


namespace Privivan.Drawing
{
	/// <summary>クラス</summary>
	public class ImageResolutionList : DisposableObject
	{
		#region -- constant fields --

		/// <summary>最小階級</summary>
		private const int MinRank = 5;

		/// <summary>最大階級の規定値</summary>
		public const int DefaultMaxRank = 11;

		/// <summary>最小階級サイズ</summary>
		private const int MinRankSize = (1 << MinRank);			// この値はMinRankから計算される 

		/// <summary>最小階級インデックス</summary>
		private const int MinRankIndex = 0;						// この値はMinRankから計算される 

		#endregion

		#region -- fields --

		/// <summary>オリジナル画像</summary>
		private Image m_objImage;

		/// <summary>オリジナル画像に対してDisposeを呼び出していいか</summary>
		private readonly bool m_bShouldDisposeImage;

		/// <summary>解像度情報</summary>
		private Bitmap[] m_arrResolutions;

		/// <summary>スレッド ロック</summary>
		private readonly object m_objLock = new object();

		/// <summary>最大階級</summary>
		private readonly int m_intMaxRank = -1;

		/// <summary>最大階級インデックス</summary>
		private readonly int m_intMaxRankIndex = -1;

		/// <summary>最大階級サイズ</summary>
		private readonly int m_intMaxRankSize = -1;

		#endregion

		#region -- constructor --

		/// <summary>コンストラクタ</summary>
		public ImageResolutionList(Image objImage, int intMaxRank = DefaultMaxRank, bool bShouldDisposeImage = false)
		{
			// Only metafiles and bitmaps larger than 32 px on a side get a cache. For anything
			// else the array stays null and GetImage returns the original image.
			lock (m_objLock)
			{
				this.m_objImage = objImage;
				this.m_bShouldDisposeImage = bShouldDisposeImage;

				if (TryGetMaxRankInternal(objImage, intMaxRank, out m_intMaxRank))
				{
					// Example: a metafile with the default rank 11 gives 7 slots, a maximum size
					// of 2048 and a maximum index of 6.
					int intLength = (m_intMaxRank - MinRank + 1);
					this.m_arrResolutions = new Bitmap[intLength];
					this.m_intMaxRankSize = (1 << m_intMaxRank);
					this.m_intMaxRankIndex = (m_intMaxRank - MinRank);
				}
				else
				{
					this.m_arrResolutions = null;
					this.m_intMaxRank = -1;
					this.m_intMaxRankIndex = -1;
					this.m_intMaxRankSize = -1;
				}
			}
		}

		#endregion

		#region -- private properties --

		/// <summary>画像</summary>
		protected Image Image
		{
			get { return m_objImage; }
		}

		#endregion

		#region -- public methods --

		/// <summary>ランク分けされた画像を取得する</summary>
		public Image GetImage(Graphics objGraphics, in RectangleF rcBounds, bool bIsPrinting)
		{
			// All work runs under the instance lock, so each slot is filled by one caller at a
			// time. The image objects are locked as well because other drawing code locks on them.
			lock (m_objLock)
			{
				var objImage = this.Image;
				// Printing bypasses the cache and receives the original image.
				if (!bIsPrinting && m_arrResolutions != null)
				{
					var objMetafile = objImage as Metafile;
					if (objMetafile != null)
					{
						// Mapping the bounds through the world transform makes a scaled Graphics
						// pick the rank of the drawn size, not the logical bounds. Each side is
						// truncated and kept at least 1.
						var rcNewBounds = RectangleUtility.NormalizeRectangleF(rcBounds);
						using (var objMatrix = objGraphics.Transform)
						{
							var rectTransformed = objMatrix.TransformRectangleF(rcNewBounds);

							var szSize = new Size(
								Math.Max((int)rectTransformed.Width, 1),
								Math.Max((int)rectTransformed.Height, 1));

							// Example: a 256x100 target gives rank 8 from its larger side and uses
							// slot 3.
							var intRank = this.GetRankInternal(szSize);
							var intRankIndex = (intRank - MinRank);

							var objBitmap = m_arrResolutions[intRankIndex];
							if (objBitmap == null)
							{
								// 指定された最大階級以下で一番近いサイズのイメージを探索する
								Bitmap objSourceBitmap = null;
								// Only larger ranks are searched, and the first hit is the
								// smallest cached bitmap larger than the request, so downscaling
								// never starts from a smaller copy.
								for (int i = intRankIndex + 1; i < m_arrResolutions.Length; ++i)
								{
									var objTempBitmap = m_arrResolutions[i];
									if (objTempBitmap != null)
									{
										objSourceBitmap = objTempBitmap;
										break;
									}
								}

								// 元画像を生成する
								if (objSourceBitmap == null)
								{
									lock (objMetafile)
									{
										var szOriginal = objMetafile.Size;
										var szConverted = Size.Empty;

										// The longer side becomes the maximum size and the other
										// side is scaled by the aspect ratio. Example: a 400x200
										// metafile with a maximum size of 2048 renders at
										// 2048x1024.
										if (szOriginal.Width > szOriginal.Height)
										{
											// 横長
											var rWH = (float)szOriginal.Height / (float)szOriginal.Width;
											szConverted = new Size(
												m_intMaxRankSize,
												Math.Max(1, (int)(m_intMaxRankSize * rWH)));
										}
										else
										{
											// 縦長
											var rHW = (float)szOriginal.Width / (float)szOriginal.Height;
											szConverted = new Size(
												Math.Max(1, (int)(m_intMaxRankSize * rHW)),
												m_intMaxRankSize);
										}

										if (szConverted.Width <= 0 || szConverted.Height <= 0)
										{
											// 画像変換サイズに異常がある
											return null;
										}

										// The rendered bitmap is stored in the maximum slot, so
										// later requests of any rank downscale from it instead of
										// rendering the metafile again.
										objSourceBitmap = objMetafile.ToBitmap(
											szConverted,
											Color.Transparent,
											PixelFormat.Format32bppPArgb,
											SmoothingMode.AntiAlias,
											InterpolationMode.HighQualityBicubic,
											System.Drawing.Text.TextRenderingHint.AntiAlias);
										m_arrResolutions[m_intMaxRankIndex] = objSourceBitmap;

										if (intRank == m_intMaxRank)
										{
											// 画像を作る前に最大階級以下のものを探したが最大階級のサイズが
											// 使われないことはありえないので、intMaxRankの画像を生成した場合
											// はそのままそれを返して終了する
											return objSourceBitmap;
										}
									}
								}

								lock (objSourceBitmap)
								{
									objBitmap = this.CreateRankBitmapInternal(objSourceBitmap, intRank);
									m_arrResolutions[intRankIndex] = objBitmap;
								}
							}

							// The returned bitmap stays owned by the cache and is disposed in
							// Dispose, so callers must not dispose it.
							return objBitmap;
						}
					}

					var objBitmapSource = objImage as Bitmap;
					if (objBitmapSource != null)
					{
						lock (objBitmapSource)
						{
							var szOriginal = objBitmapSource.Size;
							// Bitmaps of at most 32 px on both sides are never ranked and fall
							// through to the original image.
							if (szOriginal.Width > MinRankSize || szOriginal.Height > MinRankSize)
							{
								var rcNewBounds = RectangleUtility.NormalizeRectangleF(rcBounds);
								using (var objMatrix = objGraphics.Transform)
								{
									var rcTransformed = objMatrix.TransformRectangleF(rcNewBounds);

									var szSize = new Size(
										Math.Max((int)rcTransformed.Width, 1),
										Math.Max((int)rcTransformed.Height, 1));

									int intRank = this.GetRankInternal(szSize);
									int intRankIndex = (intRank - MinRank);

									var objBitmap = m_arrResolutions[intRankIndex];
									if (objBitmap == null)
									{
										var objSourceBitmap = (Bitmap)null;
										for (int i = intRankIndex + 1; i < m_arrResolutions.Length; ++i)
										{
											Bitmap objBitmap2 = m_arrResolutions[i];
											if (objBitmap2 != null)
											{
												objSourceBitmap = objBitmap2;
												break;
											}
										}
										if (objSourceBitmap == null)
										{
											// 最大の画像のみを作って返す
											objSourceBitmap = this.CreateRankBitmapInternal(objBitmapSource, m_intMaxRank);
											// Unlike the metafile path, the maximum-rank entry
											// here is a scaled copy made from the original bitmap.
											m_arrResolutions[m_intMaxRankIndex] = objSourceBitmap;
											if (intRank == m_intMaxRank)
											{
												// 勝手にImage派生クラスにDisposeしてはいけない
												return objSourceBitmap;
											}
										}

										lock (objSourceBitmap)
										{
											objBitmap = this.CreateRankBitmapInternal(objSourceBitmap, intRank);
											m_arrResolutions[intRankIndex] = objBitmap;
										}
									}

									// 勝手にImage派生クラスにDisposeしてはいけない
									return objBitmap; 
								}
							}
						}
					}
				}

				return objImage;
			}
		}

		/// <summary>最大ランクを取得する</summary>
		private static bool TryGetMaxRankInternal(Image objImage, int intDefaultRank, out int intOutMaxRank)
		{
			// A null image fails at the lock with ArgumentNullException. An image that is neither
			// Metafile nor Bitmap ends in ArgumentOutOfRangeException.
			lock (objImage)
			{
				var objMetafile = objImage as Metafile;
				if (objMetafile != null)
				{
					intOutMaxRank = intDefaultRank;
					return true;
				}
				var objBitmap = objImage as Bitmap;
				if (objBitmap != null)
				{
					var szSize = objBitmap.Size;
					if (szSize.Width > MinRankSize || szSize.Height > MinRankSize)
					{
						// A bitmap's maximum rank is capped by the rank of its larger side.
						// Example: a 512x300 bitmap with the default rank 11 gets rank 9.
						int intImageRank = MathUtility.Log2(Math.Max(szSize.Width, szSize.Height));

						intOutMaxRank = Math.Min(intDefaultRank, intImageRank);
						return true;
					}
					else
					{
						intOutMaxRank = -1;
						return false;
					}
				}
			}
			throw new ArgumentOutOfRangeException(nameof(objImage));
		}

		/// <summary>ランクを取得する</summary>
		private int GetRankInternal(Size szImageSize)
		{
			// The result always falls between rank 5 and the maximum rank, so it indexes a valid
			// slot. Targets under 32 px on both sides take rank 5, and targets beyond the maximum
			// size on either side take the maximum rank.
			int intRank = MinRank;
			if (szImageSize.Width < MinRankSize && szImageSize.Height < MinRankSize)
			{
				intRank = MinRank;
			}
			else if (szImageSize.Width > m_intMaxRankSize || szImageSize.Height > m_intMaxRankSize)
			{
				intRank = m_intMaxRank;
			}
			else
			{
				intRank = MathUtility.Log2(Math.Max(szImageSize.Width, szImageSize.Height));
				if (intRank < MinRank)
				{
					intRank = MinRank;
				}
				else if (intRank > m_intMaxRank)
				{
					intRank = m_intMaxRank;
				}
			}
			return intRank;
		}

		/// <summary>ランク別のビットマップを作成する</summary>
		private Bitmap CreateRankBitmapInternal(Bitmap objSourceImage, int intRank)
		{
			// The bound is a square of side 2^rank, for example 256 for rank 8.
			int intSize = 1 << intRank;
			return BitmapFactory.ScaleToMaximumSize(
				objSourceImage,
				new Size(intSize, intSize),
				false,
				InterpolationMode.HighQualityBicubic);
		}

		/// <summary>Dispose メソッド</summary>
		protected override void Dispose(bool bIsDisposing)
		{
			if (!this.IsDisposed)
			{
				if (bIsDisposing)
				{
					lock (m_objLock)
					{
						// Cached bitmaps are disposed except any entry that is the original image
						// object itself. The original is disposed only when the constructor flag
						// allows it.
						var arrResolutions = m_arrResolutions;
						if (arrResolutions != null)
						{
							var objOriginalImage = m_objImage;
							for (int i = 0; i < arrResolutions.Length; ++i)
							{
								var objBitmap = arrResolutions[i];
								if (objBitmap != null && objBitmap != objOriginalImage)
								{
									objBitmap.Dispose();
								}
							}
							m_arrResolutions = null;
						}

						var objImage = m_objImage;
						if (objImage != null)
						{
							if (m_bShouldDisposeImage)
							{
								lock (objImage)
								{
									objImage.Dispose();
								}
							}
							m_objImage = null;
						}
					}
				}
			}

			base.Dispose(bIsDisposing);
		}

		#endregion
	}
}
