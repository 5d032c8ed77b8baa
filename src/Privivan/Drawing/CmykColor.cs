using System;
using System.Diagnostics;
using System.Drawing;

namespace Privivan.Drawing;

/// <summary>
/// Color object that can be encoded as both RGB and CMYK.
/// </summary>
[DebuggerDisplay("{ToString()}")]
public struct CmykColor
{
    /// <summary>
    /// All components are 0, which is treated as white.
    /// </summary>
    public static readonly CmykColor Empty;

    /// <summary>
    /// Creates a new instance for the specified CMYK value.
    /// The values should be specified between 0 and 1.
    /// </summary>
    public CmykColor(float fltCyan, float fltMagenta, float fltYellow, float fltBlack)
    {
        // The constructor writes the fields directly, so values are not clamped to 0..1 here,
        // unlike the setters.
        m_fltCyan = fltCyan;
        m_fltMagenta = fltMagenta;
        m_fltYellow = fltYellow;
        m_fltBlack = fltBlack;
    }



    /******************************************************************/
    private float m_fltCyan;
    /// <summary>
    /// Retrieves the Cyan intensity. The value is specified between 0 and 1.
    /// </summary>
    public float Cyan
    {
        get
        {
            return m_fltCyan;
        }
        set
        {
            // NaN fails both comparisons and is stored unchanged.
            if (value < 0)
            {
                value = 0;
            }
            else if (value > 1)
            {
                value = 1;
            }

            m_fltCyan = value;
        }
    }

    private float m_fltMagenta;
    /// <summary>
    /// Retrieves the Magenta intensity. The value is specified between 0 and 1.
    /// </summary>
    public float Magenta
    {
        get
        {
            return m_fltMagenta;
        }
        set
        {
            if (value < 0)
            {
                value = 0;
            }
            else if (value > 1)
            {
                value = 1;
            }

            m_fltMagenta = value;
        }
    }

    private float m_fltYellow;
    /// <summary>
    /// Retrieves the Yellow intensity. The value is specified between 0 and 1.
    /// </summary>
    public float Yellow
    {
        get
        {
            return m_fltYellow;
        }
        set
        {
            if (value < 0)
            {
                value = 0;
            }
            else if (value > 1)
            {
                value = 1;
            }

            m_fltYellow = value;
        }
    }

    private float m_fltBlack;
    /// <summary>
    /// Retrieves the Black intensity. The value is specified between 0 and 1.
    /// </summary>
    public float Black
    {
        get
        {
            return m_fltBlack;
        }
        set
        {
            if (value < 0)
            {
                value = 0;
            }
            else if (value > 1)
            {
                value = 1;
            }

            m_fltBlack = value;
        }
    }



    /******************************************************************/
    /// <summary>
    /// Converts the specified RGB System.Drawing.Color value in a CMYK CmykColor value.
    /// </summary>
    public static CmykColor FromRgb(Color intColor)
    {
        CmykColor objCmykColor = new CmykColor();

        // k tracks the smallest CMY component. Pure red gives C=0, M=1, Y=1, k=0.
        float k = 1;
        objCmykColor.Cyan = (255 - intColor.R) / 255.0f;
        if (k > objCmykColor.Cyan) k = objCmykColor.Cyan;

        objCmykColor.Magenta = (255 - intColor.G) / 255.0f;
        if (k > objCmykColor.Magenta) k = objCmykColor.Magenta;

        objCmykColor.Yellow = (255 - intColor.B) / 255.0f;
        if (k > objCmykColor.Yellow) k = objCmykColor.Yellow;

        // K is stored but not subtracted from C, M and Y, so gray is kept as equal CMY plus the
        // same K. Example: mid gray gives C=M=Y=K of about 0.5.
        if (k > 0)
        {
            objCmykColor.Black = k;
        }

        return objCmykColor;
    }

    /// <summary>
    /// Converts the current CMYK CmykColor value in a RGB System.Drawing.Color value.
    /// </summary>
    public Color ToRgb()
    {
        // Black is ignored in this conversion; only C, M and Y set the RGB values. Clamped
        // components keep the values in 0..255.
        int r = (int)Math.Round(255f - 255.0f * Cyan);

        int g = (int)Math.Round(255f - 255.0f * Magenta);

        int b = (int)Math.Round(255f - 255.0f * Yellow);

        return Color.FromArgb(r, g, b);
    }
}
