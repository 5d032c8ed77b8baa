/*
 * Keeps the base SilverLuna colors except for progress, where the current color is BLUE_COLOR and
 * the normal color is GRAY_COLOR.
 */
using System.Drawing;
using Privivan.Ui.Forms;

namespace Belribex.ImagePrint.Client.Data
{
	public sealed class BritetecProfessionalColorTable : SilverLunaProfessionalColorTable
	{
		public static readonly Color BLUE_COLOR = Color.FromArgb(102, 153, 255);
		public static readonly Color GRAY_COLOR = Color.FromArgb(109, 110, 113);

		public BritetecProfessionalColorTable()
		{
		}

		public override Color ProgressCurrentColor
		{
			get
			{
				return BLUE_COLOR;
			}
		}

		public override Color ProgressNormalColor
		{
			get
			{
				return GRAY_COLOR;
			}
		}
	}
}
