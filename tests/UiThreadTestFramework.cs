using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: Xunit.TestFramework("ImagePrint.Tests.UiThreadTestFramework", "ImagePrint.Tests")]

namespace ImagePrint.Tests
{
	/// <summary>
	/// Runs all tests on one thread with a Windows Forms message loop, as the program runs on its UI
	/// thread. Mono's Windows Forms hands every WindowsFormsSynchronizationContext call to the thread
	/// that made the first one, and its X11 driver is not safe across threads: tests that hopped
	/// between pool threads could wait for a thread that no longer pumped.
	/// </summary>
	public class UiThreadTestFramework : XunitTestFramework
	{
		public UiThreadTestFramework(IMessageSink objDiagnosticSink) : base(objDiagnosticSink)
		{
		}

		protected override ITestFrameworkExecutor CreateExecutor(AssemblyName objAssemblyName)
		{
			return new Executor(objAssemblyName, this.SourceInformationProvider, this.DiagnosticMessageSink);
		}

		private sealed class Executor : XunitTestFrameworkExecutor
		{
			public Executor(AssemblyName objAssemblyName, ISourceInformationProvider objSourceInformation, IMessageSink objDiagnosticSink)
				: base(objAssemblyName, objSourceInformation, objDiagnosticSink)
			{
			}

			protected override void RunTestCases(IEnumerable<IXunitTestCase> colTestCases, IMessageSink objExecutionSink, ITestFrameworkExecutionOptions objOptions)
			{
				Thread objThread = new Thread(() =>
				{
					using (var objRunner = new XunitTestAssemblyRunner(this.TestAssembly, colTestCases, this.DiagnosticMessageSink, objExecutionSink, objOptions))
					{
						WindowsFormsSynchronizationContext objContext;
						try
						{
							objContext = new WindowsFormsSynchronizationContext();
						}
						catch (TypeInitializationException)
						{
							// No display: the tests run without a loop, and those that need one fail.
							objRunner.RunAsync().Wait();
							return;
						}
						SynchronizationContext.SetSynchronizationContext(objContext);
						Task objRun = objRunner.RunAsync();
						objRun.ContinueWith(objTask => objContext.Post(objState => Application.ExitThread(), null));
						// A test that calls Application.Exit ends the loop early: it is started again.
						while (!objRun.IsCompleted)
							Application.Run();
					}
				});
				objThread.SetApartmentState(ApartmentState.STA);
				objThread.Start();
			}
		}
	}
}
