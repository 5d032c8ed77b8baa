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
    public class Part005_CoreTests
    {
        #region Version strings

        [Fact]
        public void VersionStringWritesTheComponentsUpToTheOption()
        {
            var objVersion = new Version(1, 2, 3, 4);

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
            public SuspendEvent Suspended;
        }

        [Fact]
        public void SuspendEventNestsAndOnlyTheOutermostResumeEndsIt()
        {
            var objHolder = new SuspendHolder();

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
            Assert.True(objHolder.Suspended.Suspend());
        }

        [Fact]
        public void SafeSignalTrySetSucceedsOnlyOnAChange()
        {
            int intSignal = 0;

            Assert.True(SafeSignal.TrySet(ref intSignal, true));
            Assert.False(SafeSignal.TrySet(ref intSignal, true));
            Assert.True(SafeSignal.Get(ref intSignal));
            Assert.True(SafeSignal.TrySet(ref intSignal, false));
            Assert.False(SafeSignal.Get(ref intSignal));
        }

        #endregion

        #region Disposable, pinneable

        private class TestDisposable : DisposableObject
        {
            public int DisposeCount;

            protected override void Dispose(bool bIsDisposing)
            {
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
            objItem.Disposing += (s, e) => { intDisposing++; Assert.True(((IDisposableObject)s).IsDisposing); };

            objItem.Dispose();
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
            IDisposable objPin1 = PinneableObject.Pin(objItem);
            IDisposable objPin2 = objItem.Pin();

            objItem.Dispose();
            Assert.False(objItem.IsDisposed);

            objPin1.Dispose();
            Assert.True(objItem.IsPinned);
            Assert.False(objItem.IsDisposed);

            objPin2.Dispose();
            Assert.False(objItem.IsPinned);
            Assert.True(objItem.IsDisposed);
        }

        #endregion

        #region Validation

        [Fact]
        public void StringListRejectsBlankEntries()
        {
            ValidatableUtility.Validate(new StringList(new[] { "a", "b" }));

            var objList = new StringList(new[] { "a", " " });
            Assert.Throws<ApplicationException>(() => ValidatableUtility.Validate(objList));
            Assert.Throws<ApplicationException>(() => new ValidateContext().Validate(new List<StringList> { new StringList(), objList }));
            Assert.Throws<ArgumentNullException>(() => new ValidateContext().Validate((IValidatable)null));
        }

        #endregion

        #region Collections

        [Fact]
        public void EnumeratorFailsAfterTheListChanged()
        {
            var objList = new List<int> { 1, 2 };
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

            Assert.Equal(new[] { "x", "a", "b" }, objList.AddFirst("x"));
            Assert.Equal(new[] { "a", "b", "x" }, objList.AddLast("x"));
            Assert.Equal(2, objList.Count);
        }

        #endregion

        #region Async contexts, exceptions

        [Fact]
        public void AbortedContextSkipsSendNotAbortedButNotSendAlways()
        {
            var objContext = new AsyncTaskContext(null);
            bool bNotAborted = false, bAlways = false;

            objContext.Abort();
            objContext.SendNotAborted(() => bNotAborted = true);
            objContext.SendAlways(() => bAlways = true);

            Assert.True(objContext.IsAborted);
            Assert.False(bNotAborted);
            Assert.True(bAlways);
            Assert.Throws<AsyncInvokeAbortedException>(() => objContext.ValidateNotAborted());
        }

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

        #region Encryption

        [Fact]
        public void HashStringIsLowerCaseHex()
        {
            Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", EncryptionUtility.ComputeMd5HashString(new byte[0]));
            Assert.Null(EncryptionUtility.ComputeMd5HashString(null));
        }

        [Fact]
        public void EncryptedDataDecryptsWithTheSamePassword()
        {
            byte[] arrData = { 1, 2, 3, 4, 5 };

            byte[] arrEncrypted = EncryptionUtility.Encrypt(arrData, "secret");

            Assert.NotEqual(arrData, arrEncrypted);
            Assert.Equal(arrData, EncryptionUtility.Decrypt(arrEncrypted, "secret"));
        }

        #endregion
    }
}
