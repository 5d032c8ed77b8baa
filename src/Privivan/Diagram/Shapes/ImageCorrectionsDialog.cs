/*
 * Builds its whole layout in code: a three-column table with a caption, a slider and a value label
 * for each Correction, plus OK, Cancel and Reset buttons below. Each slider's Tag holds its
 * Correction, so one ValueChanged handler serves all of them. Assigning ImageShape loads the
 * format's values into the sliders while m_bIsLoading stops them being written back. After that,
 * each slider move writes steps times Scale to the property of ImageShape.Format named by the
 * Correction.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// Corrects the picture of an image shape: brightness, contrast, hue, saturation and
	/// temperature are changed on the shape's picture format while the sliders move, so the
	/// canvas shows the result at once. The caller wraps the dialog in a transaction and keeps the
	/// changes on OK or rolls them back otherwise (see ImageShape.BeginImageCorrections).
	/// </summary>
	public class ImageCorrectionsDialog : Form
	{
		#region Types
		/// <summary>
		/// One slider: the format property it sets and how slider steps map to the value.
		/// </summary>
		private sealed class Correction
		{
			public Correction(string strPropertyName, string strCaption, int intMinimum, int intMaximum, float fltScale, float fltDefault)
			{
				this.PropertyName = strPropertyName;
				this.Caption = strCaption;
				this.Minimum = intMinimum;
				this.Maximum = intMaximum;
				this.Scale = fltScale;
				this.Default = fltDefault;
			}

			public string PropertyName { get; private set; }
			public string Caption { get; private set; }
			public int Minimum { get; private set; }
			public int Maximum { get; private set; }
			/// <summary>Value per slider step.</summary>
			public float Scale { get; private set; }
			public float Default { get; private set; }
			public TrackBar TrackBar { get; set; }
			public Label ValueLabel { get; set; }
		}
		#endregion

		#region Vars
		/// <summary>
		/// Property names are looked up on PictureFormat by string, so they must match its
		/// properties exactly. With these scales Brightness and Temperature run from -1 to 1,
		/// Contrast from -100 to 100, Hue from -180 to 180 and Saturation from 0 to 2.
		/// </summary>
		private readonly Correction[] m_arrCorrections =
		{
			new Correction("Brightness", "Brightness", -100, 100, 0.01f, PictureFormat.DefaultBrightness),
			new Correction("Contrast", "Contrast", -100, 100, 1f, PictureFormat.DefaultContrastPercent),
			new Correction("Hue", "Hue", -180, 180, 1f, PictureFormat.DefaultHue),
			new Correction("Saturation", "Saturation", 0, 200, 0.01f, PictureFormat.DefaultSaturation),
			new Correction("Temperature", "Temperature", -100, 100, 0.01f, PictureFormat.DefaultTemperature)
		};

		private ImageShape m_objImageShape;
		/// <summary>
		/// True while LoadValuesInternal sets the sliders, so their ValueChanged events do not
		/// write to the format.
		/// </summary>
		private bool m_bIsLoading;
		#endregion

		#region Init
		public ImageCorrectionsDialog()
		{
			this.Text = "Image Corrections";
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.AutoScaleMode = AutoScaleMode.Font;

			TableLayoutPanel objTable = new TableLayoutPanel();
			objTable.Dock = DockStyle.Fill;
			objTable.ColumnCount = 3;
			objTable.Padding = new Padding(8);
			objTable.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			objTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			objTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 50f));

			foreach (Correction objCorrection in m_arrCorrections)
			{
				Label objCaption = new Label { Text = objCorrection.Caption, AutoSize = true, Anchor = AnchorStyles.Left };
				// TickFrequency puts about ten ticks on each slider: 200 steps give one every 20,
				// and Hue's 360 give one every 36. Math.Max keeps it at least 1.
				TrackBar objTrackBar = new TrackBar
				{
					Minimum = objCorrection.Minimum,
					Maximum = objCorrection.Maximum,
					TickFrequency = Math.Max(1, (objCorrection.Maximum - objCorrection.Minimum) / 10),
					Dock = DockStyle.Fill,
					Tag = objCorrection
				};
				Label objValue = new Label { AutoSize = true, Anchor = AnchorStyles.Left };
				objTrackBar.ValueChanged += TrackBar_ValueChanged;
				objCorrection.TrackBar = objTrackBar;
				objCorrection.ValueLabel = objValue;

				objTable.Controls.Add(objCaption);
				objTable.Controls.Add(objTrackBar);
				objTable.Controls.Add(objValue);
			}

			// RightToLeft flow puts the first button added, Cancel, at the right edge.
			FlowLayoutPanel objButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Padding = new Padding(8) };
			Button objCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			Button objOk = new Button { Text = "OK", DialogResult = DialogResult.OK };
			Button objReset = new Button { Text = "Reset" };
			objReset.Click += Reset_Click;
			objButtons.Controls.Add(objCancel);
			objButtons.Controls.Add(objOk);
			objButtons.Controls.Add(objReset);

			this.AcceptButton = objOk;
			this.CancelButton = objCancel;
			this.Controls.Add(objTable);
			this.Controls.Add(objButtons);
			// Allows 60 pixels per slider row plus 40 for the buttons, so five corrections give
			// 420 by 340.
			this.ClientSize = new Size(420, 60 * m_arrCorrections.Length + 40);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the image shape whose picture is corrected; the sliders start at its values.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ImageShape ImageShape
		{
			get { return m_objImageShape; }
			set
			{
				m_objImageShape = value;
				// A null shape resets every slider to its default without touching any format.
				this.LoadValuesInternal();
			}
		}
		#endregion

		#region Values
		private void LoadValuesInternal()
		{
			m_bIsLoading = true;
			try
			{
				PropertyDescriptorCollection objProperties = m_objImageShape != null && m_objImageShape.HasFormat
					? TypeDescriptor.GetProperties(m_objImageShape.Format)
					: null;

				foreach (Correction objCorrection in m_arrCorrections)
				{
					// The property value is unboxed straight to float, so it must be a float
					// property.
					float fltValue = objProperties != null
						? (float)objProperties[objCorrection.PropertyName].GetValue(m_objImageShape.Format)
						: objCorrection.Default;
					// Example: a brightness of 0.25 divided by 0.01 rounds to 25 steps.
					int intSteps = (int)Math.Round(fltValue / objCorrection.Scale);
					// Clamping is needed because TrackBar throws for a value outside its range;
					// for example, a hue of 200 shows as 180.
					objCorrection.TrackBar.Value = Math.Max(objCorrection.Minimum, Math.Min(objCorrection.Maximum, intSteps));
					// The label is set here too, because ValueChanged does not fire when the value
					// is unchanged.
					UpdateValueLabelInternal(objCorrection);
				}
			}
			finally
			{
				m_bIsLoading = false;
			}
		}

		private static void UpdateValueLabelInternal(Correction objCorrection)
		{
			// The label shows slider steps, not the written value, so a brightness of 0.25 reads
			// 25.
			objCorrection.ValueLabel.Text = objCorrection.TrackBar.Value.ToString(System.Globalization.CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// A moved slider sets its value on the picture format through its property, so the
		/// transaction around the dialog records the change.
		/// </summary>
		private void TrackBar_ValueChanged(object sender, EventArgs e)
		{
			TrackBar objTrackBar = (TrackBar)sender;
			Correction objCorrection = (Correction)objTrackBar.Tag;
			UpdateValueLabelInternal(objCorrection);

			// The label still updates while loading; only the write to the format is skipped.
			if (m_bIsLoading || m_objImageShape == null)
				return;

			PictureFormat objFormat = m_objImageShape.Format;
			// Example: 25 brightness steps write 0.25.
			float fltValue = objTrackBar.Value * objCorrection.Scale;
			TypeDescriptor.GetProperties(objFormat)[objCorrection.PropertyName].SetValue(objFormat, fltValue);
		}

		private void Reset_Click(object sender, EventArgs e)
		{
			// Each moved slider writes its default through ValueChanged, so Reset changes the
			// format too. A slider already at its default raises no event.
			foreach (Correction objCorrection in m_arrCorrections)
				objCorrection.TrackBar.Value = (int)Math.Round(objCorrection.Default / objCorrection.Scale);
		}
		#endregion

		protected override void Dispose(bool bIsDisposing)
		{
			if (bIsDisposing)
				m_objImageShape = null;
			base.Dispose(bIsDisposing);
		}
	}
}
