/*
 * Checks that a program not installed as a network deployment still initializes, and reports
 * itself as local in both version strings.
 */
using Privivan.Deployment;
using Xunit;

namespace ImagePrint.Tests
{
	public class DeploymentTests
	{
		[Fact]
		public void ProgramNotInstalledByClickOnceStartsAsALocalDeployment()
		{
			Assert.True(DeploymentUtility.Initialize(true));
			Assert.False(ClickOnce.IsNetworkDeployed);
			Assert.Equal("Local", ClickOnce.UpdatedVersionString);
			Assert.Equal("Deployment: Local", ClickOnce.DeploymentVersionString);
		}
	}
}
