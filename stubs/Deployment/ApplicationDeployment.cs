// Stand-in for ClickOnce deployment (System.Deployment.Application), a Windows host service that
// Mono ships only as an empty assembly. The program here is never installed by ClickOnce, so the
// stand-in answers as Windows does for such a program: it is not network deployed, and asking for
// the current deployment throws InvalidDeploymentException.
using System;
using System.ComponentModel;

namespace System.Deployment.Application
{
	public sealed class ApplicationDeployment
	{
		private ApplicationDeployment()
		{
		}

		public static bool IsNetworkDeployed
		{
			get { return false; }
		}

		public static ApplicationDeployment CurrentDeployment
		{
			get { throw new InvalidDeploymentException("Application identity is not set."); }
		}

		public bool IsFirstRun { get; private set; }

		public Version UpdatedVersion { get; private set; }

		public event DownloadFileGroupCompletedEventHandler DownloadFileGroupCompleted;

		public event DeploymentProgressChangedEventHandler DownloadFileGroupProgressChanged;

		public bool IsFileGroupDownloaded(string groupName)
		{
			throw new InvalidDeploymentException("Application identity is not set.");
		}

		public void DownloadFileGroupAsync(string groupName, object userState)
		{
			throw new InvalidDeploymentException("Application identity is not set.");
		}

		public void DownloadFileGroupAsyncCancel(string groupName)
		{
			throw new InvalidDeploymentException("Application identity is not set.");
		}
	}

	public class DeploymentException : SystemException
	{
		public DeploymentException(string message)
			: base(message)
		{
		}
	}

	public class InvalidDeploymentException : DeploymentException
	{
		public InvalidDeploymentException(string message)
			: base(message)
		{
		}
	}

	public delegate void DownloadFileGroupCompletedEventHandler(object sender, DownloadFileGroupCompletedEventArgs e);

	public delegate void DeploymentProgressChangedEventHandler(object sender, DeploymentProgressChangedEventArgs e);

	public class DownloadFileGroupCompletedEventArgs : AsyncCompletedEventArgs
	{
		internal DownloadFileGroupCompletedEventArgs(Exception error, bool cancelled, object userState)
			: base(error, cancelled, userState)
		{
		}
	}

	public class DeploymentProgressChangedEventArgs : ProgressChangedEventArgs
	{
		internal DeploymentProgressChangedEventArgs(int progressPercentage, object userState)
			: base(progressPercentage, userState)
		{
		}
	}
}
