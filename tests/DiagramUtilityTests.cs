using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using Privivan;
using Privivan.Collections;
using Privivan.Diagram;
using Privivan.Reflection;
using Privivan.Runtime.Serialization;
using Xunit;

namespace ImagePrint.Tests
{
	/// <summary>
	/// Helpers the diagram engine's jobs rest on: grid lines closer than the tolerance merge in
	/// the path finder, the paint order walks ancestor chains root first, zoom factors are written
	/// and read as percentages, the clipboard's supported assemblies hold each assembly once, the
	/// clipboard XML round-trips, and the toolbar images are embedded.
	/// </summary>
	public class DiagramUtilityTests
	{
		[Fact]
		public void FloatComparerTreatsValuesWithinTheToleranceAsEqual()
		{
			FloatComparer objComparer = new FloatComparer(0.5f, ListSortDirection.Ascending);

			Assert.True(objComparer.Equals(10f, 10.4f));
			Assert.False(objComparer.Equals(10f, 10.6f));
			Assert.Equal(0, objComparer.Compare(3f, 3.5f));
			Assert.True(objComparer.Compare(1f, 2f) < 0);

			// The path finder sorts the grid lines, then keeps a value only when it differs from
			// the last kept one.
			List<float> objLines = new List<float> { 5f, 1f, 1.2f, 3f, 5.3f };
			objLines.Sort(objComparer);
			List<float> objUnique = new List<float> { objLines[0] };
			foreach (float fltValue in objLines)
			{
				if (!objComparer.Equals(fltValue, objUnique[objUnique.Count - 1]))
					objUnique.Add(fltValue);
			}
			Assert.Equal(3, objUnique.Count);

			FloatComparer objDescending = new FloatComparer(0f, ListSortDirection.Descending);
			Assert.True(objDescending.Compare(1f, 2f) > 0);
		}

		[Fact]
		public void SortedListKeepsThePathFindersOpenListInOrder()
		{
			// The open list takes new nodes at their sorted place (equal costs after the ones
			// already there) and gives the cheapest first.
			List<KeyValuePair<int, string>> objOpen = new List<KeyValuePair<int, string>>();
			IComparer<KeyValuePair<int, string>> objByCost = Comparer<KeyValuePair<int, string>>.Create((x, y) => x.Key.CompareTo(y.Key));

			objOpen.AddSorted(new KeyValuePair<int, string>(5, "a"), objByCost);
			objOpen.AddSorted(new KeyValuePair<int, string>(2, "b"), objByCost);
			objOpen.AddSorted(new KeyValuePair<int, string>(5, "c"), objByCost);
			Assert.Equal(0, objOpen.AddSorted(new KeyValuePair<int, string>(1, "d"), objByCost));

			Assert.Equal("d", objOpen.PopFirst().Value);
			Assert.Equal("b", objOpen.PopFirst().Value);
			Assert.Equal("a", objOpen.PopFirst().Value);
			Assert.Equal("c", objOpen.PopFirst().Value);
			Assert.Throws<InvalidOperationException>(() => objOpen.PopFirst());
		}

		[Fact]
		public void StackUtilityPutsTheLastEnumeratedItemOnTop()
		{
			// Ancestors come from the element up to the root; the root must be on top.
			Stack<string> objStack = StackUtility.ToStack(new[] { "shape", "group", "layer" });
			Assert.Equal("layer", objStack.Pop());
			Assert.Equal("group", objStack.Pop());
			Assert.Equal("shape", objStack.Pop());
		}

		[Fact]
		public void PercentUtilityWritesAndReadsZoomFactors()
		{
			CultureInfo objCulture = CultureInfo.InvariantCulture;

			Assert.Equal("25 %", PercentUtility.ToString(0.25f, objCulture, PercentFormatOptions.None));
			Assert.Equal("12.5 %", PercentUtility.ToString(0.125f, objCulture, PercentFormatOptions.None));
			Assert.Equal("25.00 %", PercentUtility.ToString(0.25f, objCulture, PercentFormatOptions.FixedDecimals));

			float fltValue;
			Assert.True(PercentUtility.TryParse("150 %", objCulture.NumberFormat, out fltValue));
			Assert.Equal(1.5f, fltValue, 4);
			Assert.True(PercentUtility.TryParse("75", objCulture.NumberFormat, out fltValue));
			Assert.Equal(0.75f, fltValue, 4);
			Assert.False(PercentUtility.TryParse("fit page", objCulture.NumberFormat, out fltValue));
			Assert.False(PercentUtility.TryParse("  ", objCulture.NumberFormat, out fltValue));
		}

		[Fact]
		public void AssemblyCollectionHoldsEachAssemblyOnceAndFindsItByFullName()
		{
			// In one assembly the types of several libraries share it, so it is listed again.
			Assembly objOwn = typeof(PercentUtility).Assembly;
			AssemblyCollection objAssemblies = new AssemblyCollection();
			objAssemblies.AddRange(new[] { objOwn, typeof(FloatComparer).Assembly, typeof(int).Assembly });

			Assert.Equal(2, objAssemblies.Count);
			Assert.True(objAssemblies.Contains(objOwn));
			Assert.True(objAssemblies.TryGetItem(typeof(int).Assembly.FullName, out Assembly objFound));
			Assert.Same(typeof(int).Assembly, objFound);
			Assert.False(objAssemblies.TryGetItem("Unknown, Version=1.0.0.0", out objFound));
			Assert.Null(objFound);
		}

		public class SampleDocument
		{
			public string Name { get; set; }
			public int Count { get; set; }
		}

		[Fact]
		public void XmlSerializationUtilityRoundTripsAndLeavesTheStreamOpen()
		{
			using (MemoryStream objStream = new MemoryStream())
			{
				XmlSerializationUtility.SerializeToStream(objStream, new SampleDocument { Name = "Page 1", Count = 3 }, true);
				Assert.True(objStream.CanRead);

				objStream.Position = 0;
				SampleDocument objRead = XmlSerializationUtility.DeserializeFromStream<SampleDocument>(objStream);
				Assert.Equal("Page 1", objRead.Name);
				Assert.Equal(3, objRead.Count);
			}
		}

		[Fact]
		public void SynchronizeInvokeObjectWithoutContextRunsOnTheCaller()
		{
			// Made on a thread without a synchronization context (xunit puts its own back after the test).
			System.Threading.SynchronizationContext.SetSynchronizationContext(null);
			SynchronizeInvokeObject objInvoke = new SynchronizeInvokeObject();
			Func<int, int> objDouble = i => i * 2;

			// Nothing needs marshalling.
			Assert.False(objInvoke.InvokeRequired);
			Assert.Equal(8, objInvoke.Invoke(objDouble, new object[] { 4 }));
			IAsyncResult objResult = objInvoke.BeginInvoke(objDouble, new object[] { 5 });
			Assert.Equal(10, objInvoke.EndInvoke(objResult));

			Func<int> objThrow = () => throw new InvalidOperationException("broken");
			Assert.Throws<TargetInvocationException>(() => objInvoke.EndInvoke(objInvoke.BeginInvoke(objThrow, null)));
		}

		[Fact]
		public void AllowCrossThreadCallScopeRestoresTheCheckWhenTheLastScopeCloses()
		{
			bool bBefore = System.Windows.Forms.Control.CheckForIllegalCrossThreadCalls;
			using (new AllowCrossThreadCallScope(true))
			{
				Assert.False(System.Windows.Forms.Control.CheckForIllegalCrossThreadCalls);
				using (new AllowCrossThreadCallScope(true))
				{
				}
				Assert.False(System.Windows.Forms.Control.CheckForIllegalCrossThreadCalls);
			}
			Assert.Equal(bBefore, System.Windows.Forms.Control.CheckForIllegalCrossThreadCalls);
		}

		[Fact]
		public void ToolbarImagesAreEmbeddedUnderTheDesignerClassName()
		{
			Assembly objAssembly = typeof(PercentUtility).Assembly;
			Assert.Contains("Privivan.Diagram.FamFamFamToolbarImages.resources", objAssembly.GetManifestResourceNames());

			ResourceManager objManager = new ResourceManager("Privivan.Diagram.FamFamFamToolbarImages", objAssembly);
			using (Bitmap objImage = (Bitmap)objManager.GetObject("arrow_redo", CultureInfo.InvariantCulture))
			{
				Assert.Equal(new Size(16, 16), objImage.Size);
			}
		}
	}
}
