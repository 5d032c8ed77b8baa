using System.ComponentModel;
using System.Windows.Forms;
using Privivan.Resource;
using Privivan.Ui.Forms;

namespace Privivan.ComponentModel.Design
{
    partial class PasswordStrengthControl
    {
        private System.ComponentModel.IContainer components;

        protected ResourceStringContainer resourceStrings;

        private ResourceString resShort;
        private ResourceString resWeak;
        private ResourceString resGood;
        private ResourceString resStrong;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PasswordStrengthControl));

            resourceStrings = new ResourceStringContainer(this.components);
            resShort = new ResourceString();
            resWeak = new ResourceString();
            resGood = new ResourceString();
            resStrong = new ResourceString();

            this.SuspendLayout();
            // 
            // resourceStrings
            // 
            resourceStrings.Items.Add(resShort);
            resourceStrings.Items.Add(resWeak);
            resourceStrings.Items.Add(resGood);
            resourceStrings.Items.Add(resStrong);
            // 
            // resShort
            // 
            resources.ApplyResources(resShort, "resShort");
            resources.ApplyResources(resWeak, "resWeak");
            resources.ApplyResources(resGood, "resGood");
            resources.ApplyResources(resStrong, "resStrong");

            this.Name = "PasswordStrengthControl";
            this.ResumeLayout(false);
        }
    }
}
