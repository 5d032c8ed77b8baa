/*
 * Plain holder for a module menu entry's title, description and image; each property reads and
 * writes its backing field with no checks.
 */
using System.Drawing;

namespace Privivan.Deployment;

public class ModuleMenuItem
{
    private string m_strTitle;

    private string m_strDescription;

    private Image m_imgImage;

    public string Title
    {
        get
        {
            return m_strTitle;
        }
        set
        {
            m_strTitle = value;
        }
    }

    public string Description
    {
        get
        {
            return m_strDescription;
        }
        set
        {
            m_strDescription = value;
        }
    }

    public Image Image
    {
        get
        {
            return m_imgImage;
        }
        set
        {
            m_imgImage = value;
        }
    }

    public ModuleMenuItem()
    {
    }

    /// <summary>
    /// Stores the arguments as given: nulls are kept, and the image reference is held rather than
    /// copied.
    /// </summary>
    public ModuleMenuItem(string strTitle, string strDescription, Image imgImage)
    {
        m_strTitle = strTitle;
        m_strDescription = strDescription;
        m_imgImage = imgImage;
    }
}
