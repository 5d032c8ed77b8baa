/*
 * Tests the helpers of Privivan.Ui.Forms and their neighbours: Win32 word and double-word macros,
 * file time conversion, packed DIB bitmaps, native struct and string layout in streams, OLE
 * property bags and verb enumerators, data object formats and scopes, the element tree view, the
 * auto-complete menu, the off-screen GraphicsCanvas, hover effects, progress state helpers and the
 * web camera device. Most tests stand alone and build what they need; the assembly attribute makes
 * all test collections run one after another.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Privivan.Drawing;
using Privivan.Io;
using Privivan.Ui.Forms;
using Privivan.Windows.Win32;
using Xunit;

// Mono's Windows Forms and GDI+ are not safe to drive from several test threads at once (the
// canvas, store and start tests build forms too): the collections run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ImagePrint.Tests
{
    /// <summary>
    /// The forms tests of Privivan.Ui.Forms share one collection (Mono's Windows Forms keeps one
    /// X11 event queue for the process).
    /// </summary>
    [CollectionDefinition(WindowsFormsCollection.Name, DisableParallelization = true)]
    public sealed class WindowsFormsCollection
    {
        /// <summary>
        /// A const, so the Collection attributes in this and other classes can name it at compile
        /// time; every class naming it shares one collection.
        /// </summary>
        public const string Name = "Windows Forms";
    }

    [Collection(WindowsFormsCollection.Name)]
    public class UiFormsTests
    {
        #region Win32 word macros and file times (virtual file drop descriptors)

        [Fact]
        public void FileSizeSplitsIntoDescriptorHalvesAndBack()
        {
            // 0x1_0000_0005 holds 1 in its upper 32 bits and 5 in its lower 32, so both halves can
            // be checked with small numbers.
            long lngLength = 0x1_0000_0005L;

            int intHigh = NativeMethods.HIDWORD(lngLength);
            int intLow = NativeMethods.LODWORD(lngLength);

            Assert.Equal(1, intHigh);
            Assert.Equal(5, intLow);
            // MAKEDWORD takes the low half first and the high half second.
            Assert.Equal(lngLength, NativeMethods.MAKEDWORD(intLow, intHigh));
            // A low half with the top bit set must not turn negative when joined again.
            Assert.Equal(0xFFFF_FFFFL, NativeMethods.MAKEDWORD(-1, 0));
        }

        [Fact]
        public void MessageWordsAreSignedShortsAndLParamPacksLowWordFirst()
        {
            // -3 goes into the low 16 bits and 7 into the high 16; LOWORD reads its word back as a
            // signed short, so it returns -3 and not 65533.
            IntPtr lParam = NativeMethods.MAKELPARAM(-3, 7);

            Assert.Equal(-3, NativeMethods.LOWORD(lParam));
            Assert.Equal(7, NativeMethods.HIWORD(lParam));
            // EM_GETMARGINS gives the left margin in the low word, the right one in the high word.
            Assert.Equal(4, NativeMethods.LOWORD(0x0009_0004));
            // 0x0009_0004 splits into low word 4 and high word 9.
            Assert.Equal(9, NativeMethods.HIWORD(0x0009_0004));
        }

        [Fact]
        public void FileTimeRoundTripKeepsTheLocalTime()
        {
            var dtValue = new DateTime(2024, 2, 29, 13, 45, 10, DateTimeKind.Local);

            var objFileTime = NativeMethods.ConvertDateTimeToFileTime(dtValue);

            // DateTime equality compares ticks, so the value must survive the conversion both ways
            // to the tick.
            Assert.Equal(dtValue, NativeMethods.ConvertFileTimeToDateTime(objFileTime));
        }

        #endregion

        #region Clipboard bitmap (CF_DIB)

        [Fact]
        public void BitmapSurvivesThePackedDibFormat()
        {
            using (var objBitmap = new Bitmap(3, 2, PixelFormat.Format24bppRgb))
            {
                // Two pixels in different rows with different colours show that rows keep their
                // order: a row flip would move the blue pixel from (2, 1) to (2, 0).
                objBitmap.SetPixel(0, 0, Color.Red);
                objBitmap.SetPixel(2, 1, Color.Blue);
                using (var objStream = new MemoryStream())
                {
                    NativeMethods.SaveDib(objBitmap, objStream);
                    // A packed DIB starts with its BITMAPINFOHEADER, not with the "BM" file header.
                    Assert.Equal(40, BitConverter.ToInt32(objStream.ToArray(), 0));

                    // Rewinds, since writing left the position at the end of the DIB.
                    objStream.Position = 0;
                    using (var objResult = NativeMethods.CreateBitmapFromDibStream(objStream))
                    {
                        Assert.Equal(new Size(3, 2), objResult.Size);
                        Assert.Equal(Color.Red.ToArgb(), objResult.GetPixel(0, 0).ToArgb());
                        Assert.Equal(Color.Blue.ToArgb(), objResult.GetPixel(2, 1).ToArgb());
                    }
                }
            }
        }

        [Fact]
        public void TooShortDibIsRefused()
        {
            // Ten bytes are fewer than the 40-byte header a packed DIB starts with, so the data is
            // refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => NativeMethods.CreateBitmapFromDib(new byte[10]));
        }

        #endregion

        #region Native stream layout (file drop and object descriptor formats)

        [Fact]
        public void DropFilesHeaderIsReadInItsNativeSize()
        {
            using (var objStream = new MemoryStream())
            {
                // pFiles, the offset of the file list, is 20, the header's own size as read back
                // below, so the name follows the header directly; fWide marks the names as wide
                // characters.
                var objHeader = new NativeMethods.DROPFILES { pFiles = 20, fWide = true };
                objStream.Write(ref objHeader);
                objStream.Write("a.txt", NativeMethods.UNICODE, true);
                objStream.Position = 0;

                // Read returns the number of bytes the struct took, here 20, and leaves the stream
                // at the file name.
                int intHeaderSize = objStream.Read(out NativeMethods.DROPFILES objRead);

                Assert.Equal(20, intHeaderSize);
                Assert.True(objRead.fWide);
                Assert.Equal(20u, objRead.pFiles);
                Assert.Equal("a.txt", StreamUtility.ReadString(objStream, NativeMethods.UNICODE));
            }
        }

        [Fact]
        public void NullTerminatedStringsTakeTheEncodingsCharWidth()
        {
            using (var objStream = new MemoryStream())
            {
                StreamUtility.Write(objStream, "Bild", NativeMethods.OLECHAR);
                StreamUtility.Write(objStream, "Quelle", NativeMethods.OLECHAR);

                // 4 characters and the terminator, two bytes each.
                Assert.Equal((4 + 1) * 2 + (6 + 1) * 2, objStream.Length);
                objStream.Position = 0;
                Assert.Equal("Bild", StreamUtility.ReadString(objStream, NativeMethods.OLECHAR));
                Assert.Equal("Quelle", StreamUtility.ReadString(objStream, NativeMethods.OLECHAR));
            }
        }

        [Fact]
        public void CopyingMoreThanTheStreamHoldsFails()
        {
            using (var objSource = new MemoryStream(new byte[] { 1, 2, 3 }))
            using (var objTarget = new MemoryStream())
            {
                // Asking for 4 bytes from a 3-byte stream throws EndOfStreamException instead of
                // copying the 3 there are.
                Assert.Throws<EndOfStreamException>(() => StreamUtility.CopyDataTo(objSource, objTarget, 4));
            }
        }

        #endregion

        #region OLE object persistence

        [Fact]
        public void PropertyBagStreamRoundTripKeepsTypedValues()
        {
            var objBag = new NativeMethods.PropertyBag();
            object objUnit = "Inch", objWidth = 2.5f, objEmpty = null;
            Assert.Equal(NativeMethods.S_OK, objBag.Write("Unit", ref objUnit));
            Assert.Equal(NativeMethods.S_OK, objBag.Write("Width", ref objWidth));
            // A null value is accepted and is read back as null, not treated as a missing name.
            Assert.Equal(NativeMethods.S_OK, objBag.Write("Note", ref objEmpty));

            var objCopy = new NativeMethods.PropertyBag();
            using (var objStream = new MemoryStream())
            {
                objBag.Write(objStream);
                objStream.Position = 0;
                objCopy.Read(objStream);
            }

            object objValue = null;
            // Reading "width" finds the value written as "Width", so names match regardless of
            // case; the value comes back as a float.
            Assert.Equal(NativeMethods.S_OK, objCopy.Read("width", ref objValue, null));
            Assert.Equal(2.5f, objValue);
            Assert.Equal(NativeMethods.S_OK, objCopy.Read("Unit", ref objValue, null));
            Assert.Equal("Inch", objValue);
            Assert.Equal(NativeMethods.S_OK, objCopy.Read("Note", ref objValue, null));
            Assert.Null(objValue);
            // A name never written gives a result other than S_OK.
            Assert.NotEqual(NativeMethods.S_OK, objCopy.Read("Missing", ref objValue, null));
        }

        [Fact]
        public void PropertyBagRefusesValuesItCannotPersist()
        {
            var objBag = new NativeMethods.PropertyBag();
            object objValue = new List<int>();

            // A List<int> cannot be persisted, so Write refuses it and nothing is stored: Count
            // stays 0.
            Assert.NotEqual(NativeMethods.S_OK, objBag.Write("List", ref objValue));
            Assert.Equal(0, objBag.Count);
        }

        [Fact]
        public void VerbEnumeratorReportsFalseWhenFewerVerbsAreLeft()
        {
            var objEnumerator = new NativeMethods.OleVerbEnumerator(new[]
            {
                new NativeMethods.OLEVERB { lVerb = 0, lpszVerbName = "Edit" },
                new NativeMethods.OLEVERB { lVerb = 1, lpszVerbName = "Open" }
            });
            var arrVerbs = new NativeMethods.OLEVERB[3];
            var arrFetched = new int[1];

            // Asking for 3 verbs when only 2 are left gives S_FALSE, the COM result for a partial
            // fetch; the 2 verbs fill arrVerbs[0] and arrVerbs[1], and arrFetched[0] holds their
            // count.
            Assert.Equal(NativeMethods.S_FALSE, objEnumerator.Next(3, arrVerbs, arrFetched));
            Assert.Equal(2, arrFetched[0]);
            Assert.Equal("Open", arrVerbs[1].lpszVerbName);
            // Reset goes back to the first verb, so a fetch of one then gives "Edit" with S_OK.
            Assert.Equal(NativeMethods.S_OK, objEnumerator.Reset());
            Assert.Equal(NativeMethods.S_OK, objEnumerator.Next(1, arrVerbs, arrFetched));
            Assert.Equal("Edit", arrVerbs[0].lpszVerbName);
        }

        #endregion

        #region OLE object formats

        [Fact]
        public void OleObjectsAreRecognizedUnderTheNamesWindowsGivesTheirFormats()
        {
            foreach (string strFormat in new[] { "Embedded Object", "Embed Source", "Link Source" })
            {
                Assert.True(DataObjectFormat.Contains(DataObjectFormat.OleObjectFormats, strFormat), strFormat);
                // Each of these formats must be readable from COM data through an IStorage medium.
                Assert.True(OleObjectDataObjectFormatSerializer.Default.GetSupportedMediumTypes(null, strFormat, 0, EDataObjectFormatSerializerMode.ReadComData)
                    .HasFlag(System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTORAGE), strFormat);
            }
        }

        #endregion

        #region Excel XML spreadsheet cells

        [Fact]
        public void BooleanCellsReadAsBooleans()
        {
            var objTrue = new Privivan.Ui.Forms.Excel.XssExcelData { RawValueType = Privivan.Ui.Forms.Excel.EXssExcelValueType.Boolean, RawValue = "1" };
            var objFalse = new Privivan.Ui.Forms.Excel.XssExcelData { RawValueType = Privivan.Ui.Forms.Excel.EXssExcelValueType.Boolean, RawValue = "0" };

            Assert.Equal(typeof(bool), objTrue.ValueType);
            // For a boolean cell, RawValue "1" reads as true and "0" as false, and ValueType
            // reports bool.
            Assert.Equal(true, objTrue.Value);
            Assert.Equal(false, objFalse.Value);
        }

        #endregion

        #region Element tree view

        [Fact]
        public void NodesDroppedByAReloadNoLongerFollowTheirElements()
        {
            var objChild = new UIObjectRoundTripTests.Shape();
            var objRoot = new UIObjectRoundTripTests.Shape();
            objRoot.Children.Add(objChild);
            using (var objView = new UIElementTreeView { DataSource = objRoot })
            {
                // The view's first inner control is its TreeView; objOldNode is the root's node as
                // first loaded.
                TreeView objTree = (TreeView)objView.Controls[0];
                TreeNode objOldNode = objTree.Nodes[0];

                // Changing DisplayMember reloads the tree and replaces its nodes, so the child
                // added next must reach only the new nodes.
                objView.DisplayMember = "Caption";
                objChild.Children.Add(new UIObjectRoundTripTests.Shape());

                // The new node shows the expand placeholder; the dropped one is left as it was.
                Assert.Single(objTree.Nodes[0].Nodes);
                Assert.Empty(objOldNode.Nodes);
            }
        }

        #endregion

        #region Auto-complete menu

        [Fact]
        public void AutoCompleteSelectionAsksSelectingWhichMayStopItThenTellsSelected()
        {
            using (var objContainer = new System.ComponentModel.Container())
            using (var objTextBox = new TextBox { Text = "app" })
            {
                // Of the two items only "apple" matches the text "app".
                var objMenu = new AutoCompleteMenu(objContainer) { AutoCompleteSource = new AutoCompleteListSource(new[] { new AutoCompleteItem("apple"), new AutoCompleteItem("banana") }) };
                objMenu.SetUseAutoCompleteMenu(objTextBox, true);
                // Starts true, so the first Selecting is cancelled.
                bool bCancel = true;
                object objSelected = null;
                objMenu.Selecting += (objSender, e) => e.Cancel = bCancel;
                objMenu.Selected += (objSender, e) => objSelected = e.Item;

                // A forced show with a single matching item selects it at once.
                objMenu.Show(objTextBox, true);
                // The cancelled selection leaves the text as it was and raises no Selected.
                Assert.Equal("app", objTextBox.Text);
                Assert.Null(objSelected);

                bCancel = false;
                objMenu.Show(objTextBox, true);
                // Without the cancel, the item's text replaces the typed text and Selected reports
                // the item.
                Assert.Equal("apple", objTextBox.Text);
                Assert.Equal("apple", objSelected.ToString());
            }
        }

        #endregion

        #region Data object scopes

        [Fact]
        public void DragAndClipboardDataIsOfferedRemotelyAndMemoryDataLocally()
        {
            // Image data scoped File | Memory has bits in both the Local and the Remote masks;
            // text scoped Clipboard | DragDrop has none in Local and lies wholly inside RaGD.
            var intImageScope = ECustomDataObjectScope.File | ECustomDataObjectScope.Memory;
            var intTextScope = ECustomDataObjectScope.Clipboard | ECustomDataObjectScope.DragDrop;

            Assert.NotEqual(ECustomDataObjectScope.None, intImageScope & ECustomDataObjectScope.Local);
            Assert.NotEqual(ECustomDataObjectScope.None, intImageScope & ECustomDataObjectScope.Remote);
            Assert.Equal(ECustomDataObjectScope.None, intTextScope & ECustomDataObjectScope.Local);
            Assert.Equal(intTextScope, intTextScope & ECustomDataObjectScope.RaGD);
        }

        #endregion

        #region Layout: off-screen canvas

        [Fact]
        public void CanvasIsKeptForTheSameSizeAndReplacedForAnother()
        {
            using (var objTarget = new Bitmap(1, 1))
            using (var objTargetGraphics = Graphics.FromImage(objTarget))
            {
                GraphicsCanvas objCanvas = null;
                // Allocates a 4 x 3 canvas into the null variable; only the object Reallocate
                // returns is disposed at the block's end, while the canvas in objCanvas is kept
                // for the next call.
                using (GraphicsCanvas.Reallocate(objTargetGraphics, ref objCanvas, new Size(4, 3)))
                {
                    objCanvas.Graphics.Clear(Color.Lime);
                }
                var objFirst = objCanvas;

                using (GraphicsCanvas.Reallocate(objTargetGraphics, ref objCanvas, new Size(4, 3)))
                {
                }
                // A request for the same 4 x 3 size keeps the same canvas object.
                Assert.Same(objFirst, objCanvas);

                using (GraphicsCanvas.Reallocate(objTargetGraphics, ref objCanvas, new Size(5, 3)))
                {
                }
                // A new size, 5 x 3, gives a new canvas, and the old one's Graphics is null
                // afterwards.
                Assert.NotSame(objFirst, objCanvas);
                Assert.Equal(new Size(5, 3), objCanvas.Size);
                Assert.Null(objFirst.Graphics);
                // The canvas is held through the ref variable and not by any using, so it is
                // disposed here.
                objCanvas.Dispose();
            }
        }

        [Fact]
        public void CanvasRendersItsSourceRectangleUnscaled()
        {
            using (var objTarget = new Bitmap(6, 6))
            using (var objTargetGraphics = Graphics.FromImage(objTarget))
            {
                GraphicsCanvas objCanvas = null;
                using (GraphicsCanvas.Reallocate(objTargetGraphics, ref objCanvas, new Size(4, 4)))
                {
                    objCanvas.Graphics.Clear(Color.Blue);
                }
                objTargetGraphics.Clear(Color.White);

                // Draws the 2 x 2 source rectangle at (2, 2) on the 6 x 6 target: pixels (2, 2) to
                // (3, 3) turn blue while (4, 4) stays white, so the rectangle was not scaled to
                // the canvas's 4 x 4 size.
                objCanvas.Render(objTargetGraphics, new Point(2, 2), new Rectangle(0, 0, 2, 2));
                // Flush lets GDI+ finish drawing before the pixels are read.
                objTargetGraphics.Flush();

                Assert.Equal(Color.Blue.ToArgb(), objTarget.GetPixel(3, 3).ToArgb());
                Assert.Equal(Color.White.ToArgb(), objTarget.GetPixel(4, 4).ToArgb());
                objCanvas.Dispose();
            }
        }

        #endregion

        #region Progress

        /// <summary>
        /// Properties only store their values; Updates counts the calls to Update, so a test can
        /// tell how many updates a helper raised.
        /// </summary>
        private sealed class RecordingProgressState : IProgressState
        {
            public int Minimum { get; set; }
            public int Maximum { get; set; }
            public int Value { get; set; }
            public string Description { get; set; }
            public EProgressStyle Style { get; set; }
            public int Updates { get; private set; }
            public void Update() => Updates++;
            public void Dispose() { }
        }

        /// <summary>
        /// Keeps the last opacity set and its own effect collection, so a test can see which
        /// effects the hover manager left on it.
        /// </summary>
        private sealed class FadeItem : Privivan.Drawing.Effects.IFadeEffectConsumer
        {
            public Privivan.Drawing.Effects.EffectCollection Effects { get; } = new Privivan.Drawing.Effects.EffectCollection();
            public int Opacity { get; private set; }
            public void SetOpacity(int intOpacity, bool bInvalidate) => Opacity = intOpacity;
            public void Invalidate() { }
        }

        // The pulse of the selected item would fade the hovered item back down once the hover
        // fade ends, so hovering it ends the pulse.
        [Fact]
        public void HoveringTheSelectedItemEndsItsPulse()
        {
            var objHover = new Privivan.Drawing.Effects.HoverManager(new Privivan.Drawing.Effects.EffectManager(), 50, 255, 20, 20, 20);
            var objItem = new FadeItem();
            objHover.SetSelectedItem(objItem);

            objHover.OnMouseMove(objItem);

            // After the item is selected and then hovered, no FadeInOutEffect is left on it.
            Assert.False(objItem.Effects.Contains(typeof(Privivan.Drawing.Effects.FadeInOutEffect)));
        }

        [Fact]
        public void ProgressUpdateSetsAllValuesBeforeOneUpdate()
        {
            var objState = new RecordingProgressState();

            // Minimum 0, maximum 200, value 50 and the description all arrive, and Updates is 1: a
            // single Update follows all four values.
            objState.RaiseProgressUpdate(0, 200, 50, "Printing page 1");

            Assert.Equal(200, objState.Maximum);
            Assert.Equal(50, objState.Value);
            Assert.Equal("Printing page 1", objState.Description);
            Assert.Equal(1, objState.Updates);
        }

        [Fact]
        public void ProgressBarTakesOnlyTheChangedValues()
        {
            var objState = new RecordingProgressState { Minimum = 0, Maximum = 10, Value = 4 };
            using (var objBar = new ProgressBar { Minimum = 0, Maximum = 100, Value = 1 })
            {
                // Only the Maximum option is given: the bar takes the maximum 10, and its value
                // stays 1 even though the state holds 4.
                objState.ApplyTo(EProgressStateChangedOptions.Maximum, objBar);

                Assert.Equal(10, objBar.Maximum);
                Assert.Equal(1, objBar.Value);
            }
        }

        #endregion

        #region Web camera

        [Fact]
        public void CameraWhoseWindowCannotBeCreatedIsStoppedAgain()
        {
            // Here avicap32 is missing, so creating the capture window fails as it does without a device.
            using (var objDevice = (WebCameraDevice)Activator.CreateInstance(typeof(WebCameraDevice),
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new object[] { 0, "Camera", "1.0" }, null))
            {
                // Start throws, and the state checked next shows the device was set back to
                // Stopped.
                Assert.ThrowsAny<Exception>(() => objDevice.Start(null));

                Assert.Equal(EWebCameraState.Stopped, objDevice.State);
                // Setting Scaling on the stopped device must not throw, and Dispose at the end of
                // the using also runs on the stopped device.
                objDevice.Scaling = true;
            }
        }

        #endregion
    }
}
