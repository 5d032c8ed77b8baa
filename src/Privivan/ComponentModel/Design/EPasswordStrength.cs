namespace Privivan.ComponentModel.Design
{
    /// <summary>
    /// The strength of a password by the bits of its key space.
    /// </summary>
    public enum EPasswordStrength
    {
        /// <summary>Up to 32 bits.</summary>
        Short = 0,
        /// <summary>Up to 64 bits.</summary>
        Weak = 1,
        /// <summary>Up to 128 bits.</summary>
        Good = 2,
        /// <summary>More than 128 bits.</summary>
        Strong = 3
    }
}
