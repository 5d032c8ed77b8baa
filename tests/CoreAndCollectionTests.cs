/*
 * Tests the core runtime and collection helpers, region by region. The regions cover version
 * strings, suspend counters and signals, dispose and pin lifetimes, cloning and validation, and
 * the list, stack, paging and lookup collections. The rest cover enum parsing, async context
 * abort, stack trace preservation, service lookup and encryption. Each test builds its own inputs
 * and asserts the results of one helper.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Privivan;
using Privivan.Collections;
using Privivan.Runtime;
using Privivan.Security;
using Xunit;

namespace ImagePrint.Tests
{
    public class CoreAndCollectionTests
    {
        #region Version strings

        [Fact]
        public void VersionStringWritesTheComponentsUpToTheOption()
        {
            var objVersion = new Version(1, 2, 3, 4);

            // The option names the last component written, and every earlier component comes
            // before it, joined by dots.
            Assert.Equal("1", objVersion.ToString(EVersionStringOptions.Major));
            Assert.Equal("1.2", objVersion.ToString(EVersionStringOptions.Minor));
            Assert.Equal("1.2.3", objVersion.ToString(EVersionStringOptions.Build));
            Assert.Equal("1.2.3.4", objVersion.ToString(EVersionStringOptions.Revision));
        }

        [Fact]
        public void VersionStringSkipsComponentsThatAreNotSet()
        {
            Assert.Equal("2.5", new Version(2, 5).ToString(EVersionStringOptions.Revision));
            Assert.Equal("1.0.0.0", ApplicationUtility.GetVersion(typeof(SuspendEvent).Assembly, ApplicationUtility.DefaultVersionStringOptions));
        }

        #endregion

        #region Suspend, signals

        private class SuspendHolder
        {
            /// <summary>
            /// The field starts at its default value and needs no construction: Perform already
            /// succeeds on it.
            /// </summary>
            public SuspendEvent Suspended;
        }

        [Fact]
        public void SuspendEventNestsAndOnlyTheOutermostResumeEndsIt()
        {
            var objHolder = new SuspendHolder();

            // Trace: at depth 0 Perform is allowed. The first Suspend reports the start (true),
            // and the second only nests (false). Perform is refused while suspended. The first
            // Resume leaves depth 1, and only the second returns true and allows Perform again.
            Assert.True(objHolder.Suspended.Perform());
            Assert.True(objHolder.Suspended.Suspend());
            Assert.False(objHolder.Suspended.Suspend());
            Assert.False(objHolder.Suspended.Perform());
            Assert.False(objHolder.Suspended.Resume());
            Assert.True(objHolder.Suspended.IsSuspended);
            Assert.True(objHolder.Suspended.Resume());
            Assert.True(objHolder.Suspended.Perform());
            // A resume without a suspend neither ends anything nor goes below zero.
            Assert.False(objHolder.Suspended.Resume());
            // The stray Resume left the depth at zero, so this Suspend again counts as the first.
            Assert.True(objHolder.Suspended.Suspend());
        }

        [Fact]
        public void SafeSignalTrySetSucceedsOnlyOnAChange()
        {
            // The int is used as a flag: TrySet returns true only when the stored value changes,
            // so setting true twice succeeds once.
            int intSignal = 0;

            Assert.True(SafeSignal.TrySet(ref intSignal, true));
            Assert.False(SafeSignal.TrySet(ref intSignal, true));
            Assert.True(SafeSignal.Get(ref intSignal));
            Assert.True(SafeSignal.TrySet(ref intSignal, false));
            Assert.False(SafeSignal.Get(ref intSignal));
        }

        #endregion

        #region Disposable, pinneable

        /// <summary>
        /// Counts real disposals, so the test can prove the managed dispose path runs once.
        /// </summary>
        private class TestDisposable : DisposableObject
        {
            public int DisposeCount;

            protected override void Dispose(bool bIsDisposing)
            {
                // IsDisposed is read before calling the base, so a second Dispose already sees
                // true and isn't counted.
                if (!this.IsDisposed && bIsDisposing)
                    this.DisposeCount++;
                base.Dispose(bIsDisposing);
            }
        }

        private class TestPinneable : PinneableObject
        {
        }

        [Fact]
        public void DisposableObjectDisposesOnceAndRaisesDisposingFirst()
        {
            var objItem = new TestDisposable();
            int intDisposing = 0;
            // The handler runs during disposal, so IsDisposing must be true inside it, while after
            // Dispose it is false again.
            objItem.Disposing += (s, e) => { intDisposing++; Assert.True(((IDisposableObject)s).IsDisposing); };

            objItem.Dispose();
            // The second Dispose must do nothing: neither the Disposing event nor the counted
            // dispose runs again.
            objItem.Dispose();

            Assert.Equal(1, intDisposing);
            Assert.Equal(1, objItem.DisposeCount);
            Assert.True(objItem.IsDisposed);
            Assert.False(objItem.IsDisposing);
            Assert.True(DisposeUtility.IsDisposingOrDisposed((object)objItem));
        }

        [Fact]
        public void PinnedObjectIsDisposedWhenTheLastPinIsReleased()
        {
            var objItem = new TestPinneable();
            // Two pins, one from the static helper and one from the instance method, keep the
            // object alive together.
            IDisposable objPin1 = PinneableObject.Pin(objItem);
            IDisposable objPin2 = objItem.Pin();

            // Disposing while pinned is deferred, and the object stays alive until every pin is
            // released.
            objItem.Dispose();
            Assert.False(objItem.IsDisposed);

            objPin1.Dispose();
            Assert.True(objItem.IsPinned);
            Assert.False(objItem.IsDisposed);

            // Releasing the last pin carries out the dispose that was requested earlier.
            objPin2.Dispose();
            Assert.False(objItem.IsPinned);
            Assert.True(objItem.IsDisposed);
        }

        #endregion

        #region Cloning

        private class TestCloneable : CloneableObject
        {
        }

        [Fact]
        public void CloneValueCopiesCloneablesAndPassesValueTypes()
        {
            int[] arrSource = { 1, 2 };
            // An array is cloned into a new array with equal contents. A boxed int comes back
            // equal, and null stays null.
            var arrClone = (int[])CloneUtility.CloneValue(arrSource);

            Assert.NotSame(arrSource, arrClone);
            Assert.Equal(arrSource, arrClone);
            Assert.Equal(5, CloneUtility.CloneValue(5));
            Assert.Null(CloneUtility.CloneValue(null));

            var objItem = new TestCloneable();
            // Clone keeps the runtime type of the derived class, not just the CloneableObject
            // base.
            CloneableObject objClone = objItem.Clone();
            Assert.NotSame(objItem, objClone);
            Assert.IsType<TestCloneable>(objClone);
        }

        #endregion

        #region Validation

        [Fact]
        public void StringListRejectsBlankEntries()
        {
            ValidatableUtility.Validate(new StringList(new[] { "a", "b" }));

            // An entry of a single space counts as blank, so the whole list fails validation.
            var objList = new StringList(new[] { "a", " " });
            Assert.Throws<ApplicationException>(() => ValidatableUtility.Validate(objList));
            // A context validates every list it is given, so the second, invalid list fails even
            // though the first is empty. A null item is an argument error.
            Assert.Throws<ApplicationException>(() => new ValidateContext().Validate(new List<StringList> { new StringList(), objList }));
            Assert.Throws<ArgumentNullException>(() => new ValidateContext().Validate((IValidatable)null));
        }

        #endregion

        #region Collections

        [Fact]
        public void EnumeratorFailsAfterTheListChanged()
        {
            var objList = new List<int> { 1, 2 };
            // The enumerator notices the Add made after the first MoveNext and throws on the next
            // one.
            var objEnumerator = new Enumerator<int>(objList);

            Assert.True(objEnumerator.MoveNext());
            Assert.Equal(1, objEnumerator.Current);
            objList.Add(3);
            Assert.Throws<InvalidOperationException>(() => objEnumerator.MoveNext());
        }

        [Fact]
        public void AddFirstBuildsANewArray()
        {
            var objList = new List<string> { "a", "b" };

            // AddFirst and AddLast return new arrays and leave the source list at two items.
            Assert.Equal(new[] { "x", "a", "b" }, objList.AddFirst("x"));
            Assert.Equal(new[] { "a", "b", "x" }, objList.AddLast("x"));
            Assert.Equal(2, objList.Count);
        }

        [Fact]
        public void ListBaseReportsEachChangeBeforeAndAfter()
        {
            var objList = new ListBase<string>();
            var lstEvents = new List<string>();
            // Each event records its sign, the change type, the index and the count at that
            // moment, so the strings show whether the list had changed yet.
            objList.ListChanging += (s, e) => lstEvents.Add("-" + e.ListChangedType + e.NewIndex + objList.Count);
            objList.ListChanged += (s, e) => lstEvents.Add("+" + e.ListChangedType + e.NewIndex + objList.Count);

            objList.Add("a");
            objList.Add("b");
            objList.Move(0, 1);
            objList.Remove("b");

            // Trace: adding "a" shows count 0 before and 1 after. Move(0, 1) reports index 1 with
            // count 2 both times. Removing "b", now at index 0, drops the count from 2 to 1.
            Assert.Equal(new[] { "-Insert00", "+Insert01", "-Insert11", "+Insert12", "-Move12", "+Move12", "-Remove02", "+Remove01" }, lstEvents);
            Assert.Equal(new[] { "a" }, objList.ToArray());
            // Removing an absent item returns false instead of throwing.
            Assert.False(((ICollection<string>)objList).Remove("x"));
        }

        [Fact]
        public void ListBaseEnumeratorFailsAfterAnyChange()
        {
            var objList = new ListBase<int>(new[] { 1, 2, 3 });
            IEnumerator<int> objEnumerator = objList.GetEnumerator();

            Assert.True(objEnumerator.MoveNext());
            // Replacing an item through the indexer also counts as a change, not only inserts and
            // removals.
            objList[1] = 5;
            Assert.Throws<InvalidOperationException>(() => objEnumerator.MoveNext());
        }

        [Fact]
        public void StackBaseEnumeratesFromTheTop()
        {
            var objStack = new StackBase<int>();
            objStack.Push(1);
            objStack.Push(2);
            objStack.Push(3);

            var lstItems = new List<int>();
            foreach (int intItem in objStack)
                lstItems.Add(intItem);

            // Enumeration starts at the last pushed item. Pop then takes 3, and Peek shows 2
            // without removing it.
            Assert.Equal(new[] { 3, 2, 1 }, lstItems);
            Assert.Equal(3, objStack.Pop());
            Assert.Equal(2, objStack.Peek());
        }

        [Fact]
        public void DelegateComparerTurnsRoundForDescending()
        {
            var objComparer = new DelegateComparer<int>((x, y) => CompareUtility.Compare(x, y), System.ComponentModel.ListSortDirection.Descending);
            var lstItems = new List<int> { 2, 3, 1 };

            lstItems.Sort(objComparer);

            Assert.Equal(new[] { 3, 2, 1 }, lstItems);
        }

        [Fact]
        public void DataPageCoversTheFiveRowsAroundItsRow()
        {
            // A page for row 12 holds five rows, 10 through 14, so row 12 is the third item, "c".
            var objPage = new Privivan.Collections.Paging.DataPage<string>(new[] { "a", "b", "c", "d", "e" }, 12);

            Assert.Equal(10, objPage.LowestIndexValue);
            Assert.Equal(14, objPage.HighestIndexValue);
            Assert.Equal("c", objPage[12]);
        }

        private class TestNamedItem : NamedListBaseItem
        {
            public TestNamedItem(string strName) : base(strName) { }

            /// <summary>
            /// Only a null name is refused; other names, padded ones included, reach the list's own
            /// checks.
            /// </summary>
            protected override void ValidateName(string strName)
            {
                if (strName == null)
                    throw new ArgumentNullException(nameof(strName));
            }
        }

        private class TestNamedList : NamedListBase<TestNamedItem>
        {
            /// <summary>
            /// Names match without regard to case, which drives the "FIRST" lookup and the rejected
            /// duplicate "second".
            /// </summary>
            protected override bool NameIgnoreCase { get { return true; } }
        }

        [Fact]
        public void NamedListFindsItemsByTheirCurrentName()
        {
            var objList = new TestNamedList();
            var objFirst = new TestNamedItem("First");
            objList.Add(objFirst);
            objList.Add(new TestNamedItem("Second"));

            Assert.Same(objFirst, objList["FIRST"]);
            // Renaming updates the lookup: the old name no longer finds the item, and the new one
            // does in any case.
            objFirst.Name = "Renamed";
            Assert.Null(objList.Find("First"));
            Assert.Same(objFirst, objList.Find("renamed"));
            // Even with ordinal comparison the padded " Second " finds index 1, so names are
            // matched without surrounding spaces.
            Assert.Equal(1, objList.IndexOf(" Second ", StringComparison.Ordinal));
            // The indexer throws for an unknown name, while Find returns null.
            Assert.Throws<ArgumentOutOfRangeException>(() => objList["Missing"]);
            // The duplicate check ignores case, so the add is refused and the count stays at two.
            Assert.Throws<ArgumentException>(() => objList.Add(new TestNamedItem("second")));
            Assert.Equal(2, objList.Count);
        }

        [Fact]
        public void TryRemoveRemovesTheFirstEqualItemOnly()
        {
            var objList = new List<string> { "a", "b", "a" };

            // Only the first "a" is removed, leaving "b", "a". An absent item returns false.
            Assert.True(objList.TryRemove("a"));
            Assert.False(objList.TryRemove("x"));
            Assert.Equal(new[] { "b", "a" }, objList);
        }

        [Fact]
        public void MoveShiftsTheItemsBetween()
        {
            var objList = new List<string> { "a", "b", "c", "d" };
            string[] arrItems = { "a", "b", "c", "d" };

            // Move(3, 1) takes "d" out and reinserts it at index 1, shifting b and c right. On the
            // array, Move(0, 2) shifts b and c left and puts "a" at index 2.
            ListUtility.Move(objList, 3, 1);
            ListUtility.Move(arrItems, 0, 2);

            Assert.Equal(new[] { "a", "d", "b", "c" }, objList);
            Assert.Equal(new[] { "b", "c", "a", "d" }, arrItems);
        }

        [Fact]
        public void FirstAndLastOfAnEmptyListAreDefault()
        {
            // An empty array or list gives the default value, null for strings, rather than an
            // exception.
            Assert.Null(ListUtility.GetFirst(new string[0]));
            Assert.Null(ListUtility.GetLast(new List<string>()));
            Assert.Equal("c", ListUtility.GetLast(new[] { "a", "b", "c" }));
            // EqualItems compares item by item in order, across different list types.
            Assert.True(ListUtility.EqualItems(new[] { 1, 2 }, new List<int> { 1, 2 }));
            Assert.False(ListUtility.EqualItems(new[] { 1, 2 }, new[] { 2, 1 }));
        }

        [Fact]
        public void LookupTableKeepsDistinctItemsInOrder()
        {
            var objTable = new LookupTable<string>(StringComparer.OrdinalIgnoreCase);

            // TryAdd returns false for an item equal under the comparer, so "A" is rejected after
            // "a". Remove uses the same comparer for "B".
            Assert.True(objTable.TryAdd("a"));
            Assert.True(objTable.TryAdd("b"));
            Assert.False(objTable.TryAdd("A"));
            Assert.True(objTable.TryAdd("c"));
            Assert.True(objTable.Remove("B"));

            Assert.Equal(new[] { "a", "c" }, objTable.ToArray());
        }

        [Fact]
        public void ValidateUniqueValuesFindsDuplicatesAndNulls()
        {
            // With true, a null entry is accepted and only real repeats such as the second "a"
            // fail. With false, the same null makes the list fail.
            new List<string> { "a", null, "b" }.ValidateUniqueValues(true);

            Assert.Throws<ApplicationException>(() => new List<string> { "a", "b", "a" }.ValidateUniqueValues(true));
            Assert.Throws<ApplicationException>(() => new List<string> { "a", null }.ValidateUniqueValues(false));
        }

        #endregion

        #region Enum values

        [Flags]
        public enum ETestFlags
        {
            None = 0,
            Red = 1,
            Blue = 4,
        }

        public enum ETestWithUnknown
        {
            Unknown = 0,
            Known = 1,
        }

        [Fact]
        public void EnumValuesParseByNameIgnoringCaseAndCombineFlags()
        {
            Assert.Equal(ETestFlags.Blue, EnumValueAttributeUtility.Parse<ETestFlags>("blue"));
            // A comma-separated list combines the named flags, giving Red | Blue, value 5.
            Assert.Equal(ETestFlags.Red | ETestFlags.Blue, EnumValueAttributeUtility.Parse<ETestFlags>("Red,Blue"));
            Assert.False(EnumValueAttributeUtility.TryParse<ETestFlags>("Green", out ETestFlags intResult));
            // One unknown name in a list makes Parse throw, while TryParse on an unknown name just
            // returns false.
            Assert.Throws<ApplicationException>(() => EnumValueAttributeUtility.Parse<ETestFlags>("Red,Green"));
            // For an enum with an Unknown member, an unmatched name falls back to that member
            // instead of throwing.
            Assert.Equal(ETestWithUnknown.Unknown, EnumValueAttributeUtility.Parse<ETestWithUnknown>("Other"));
        }

        #endregion

        #region Async contexts, exceptions

        [Fact]
        public void AbortedContextSkipsSendNotAbortedButNotSendAlways()
        {
            var objContext = new AsyncTaskContext(null);
            bool bNotAborted = false, bAlways = false;

            // After Abort, only actions sent with SendAlways still run, and ValidateNotAborted
            // throws.
            objContext.Abort();
            objContext.SendNotAborted(() => bNotAborted = true);
            objContext.SendAlways(() => bAlways = true);

            Assert.True(objContext.IsAborted);
            Assert.False(bNotAborted);
            Assert.True(bAlways);
            Assert.Throws<AsyncInvokeAbortedException>(() => objContext.ValidateNotAborted());
        }

        /// <summary>
        /// NoInlining keeps this method as its own frame, so its name can appear in the caught
        /// stack trace.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ThrowOriginal()
        {
            throw new InvalidOperationException("original");
        }

        [Fact]
        public void PreserveStackTraceKeepsTheOriginalThrowSite()
        {
            Exception objCaught = null;
            try
            {
                try
                {
                    ThrowOriginal();
                }
                catch (Exception exc)
                {
                    // Throwing the caught exception object again would normally restart its trace
                    // at this line. PreserveStackTrace must keep the ThrowOriginal frame.
                    throw exc.PreserveStackTrace();
                }
            }
            catch (Exception exc)
            {
                objCaught = exc;
            }

            Assert.Contains(nameof(ThrowOriginal), objCaught.StackTrace);
        }

        #endregion

        #region Services

        private class TestServiceProvider : IServiceProvider
        {
            public object GetService(Type objServiceType)
            {
                // Answers only IComparer<int>, so every other service type gets null.
                return objServiceType == typeof(IComparer<int>) ? Comparer<int>.Default : null;
            }
        }

        [Fact]
        public void ServicesAreFoundByType()
        {
            IServiceProvider objProvider = new TestServiceProvider();

            Assert.True(objProvider.TryGetService(out IComparer<int> objComparer));
            Assert.Same(Comparer<int>.Default, objComparer);
            // A missing service gives false from TryGetService, null when the provider itself is
            // null, and an exception from GetRequiredService.
            Assert.False(objProvider.TryGetService(out IComparer<string> objMissing));
            Assert.Null(ServiceProviderUtility.GetService<IComparer<int>>(null));
            Assert.Throws<InvalidOperationException>(() => objProvider.GetRequiredService<IComparer<string>>());
        }

        #endregion

        #region Encryption

        [Fact]
        public void HashStringIsLowerCaseHex()
        {
            // Zero input bytes give this 32-digit lower-case hex digest, and a null array yields
            // null instead of throwing.
            Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", EncryptionUtility.ComputeMd5HashString(new byte[0]));
            Assert.Null(EncryptionUtility.ComputeMd5HashString(null));
        }

        [Fact]
        public void EncryptedDataDecryptsWithTheSamePassword()
        {
            byte[] arrData = { 1, 2, 3, 4, 5 };

            // The same password string is used to encrypt and to decrypt, and the round trip must
            // return the original five bytes.
            byte[] arrEncrypted = EncryptionUtility.Encrypt(arrData, "secret");

            Assert.NotEqual(arrData, arrEncrypted);
            Assert.Equal(arrData, EncryptionUtility.Decrypt(arrEncrypted, "secret"));
        }

        #endregion
    }
}
