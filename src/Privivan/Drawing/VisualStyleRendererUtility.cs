using System;
using System.Windows.Forms.VisualStyles;

namespace Privivan.Drawing
{
    /// <summary>
    /// Helper methods for <see cref="VisualStyleRenderer"/>.
    /// </summary>
    public static class VisualStyleRendererUtility
    {
        /// <summary>
        /// The renderer for temporarily holding a <see cref="VisualStyleRenderer"/> for a specific element and state.
        /// </summary>
        [ThreadStatic]
        private static VisualStyleRenderer s_objRenderer;

        /// <summary>
        /// Gets the <see cref="VisualStyleRenderer"/> for the specified element in the specified state.
        /// </summary>
        /// <param name="objElement">The element to retrieve a renderer for.</param>
        /// <param name="intState">The state of the specified element.</param>
        /// <returns>A <see cref="VisualStyleRenderer"/> for the specified element in the specified state.</returns>
        private static VisualStyleRenderer GetRendererInternal(VisualStyleElement objElement, int intState)
        {
            // One renderer per thread, changed in place by SetParameters, so theme lookups do not
            // allocate a renderer each time. Any caller holding an earlier result sees it change.
            if (s_objRenderer == null)
                s_objRenderer = new VisualStyleRenderer(objElement.ClassName, objElement.Part, intState);
            else
                s_objRenderer.SetParameters(objElement.ClassName, objElement.Part, intState);

            return s_objRenderer;
        }

        /// <summary>
        /// Gets the <see cref="VisualStyleRenderer"/> for the specified element in the specified state.
        /// </summary>
        /// <param name="objElement">The element to retrieve a renderer for.</param>
        /// <param name="intState">The state of the specified element.</param>
        /// <typeparam name="TEnum">The type of enum describing the states of the specified element.</typeparam>
        /// <returns>A <see cref="VisualStyleRenderer"/> for the specified element in the specified state.</returns>
        public static VisualStyleRenderer GetRenderer<TEnum>(VisualStyleElement objElement, TEnum intState) where TEnum : struct, Enum
        {
            // The enum is first converted to its base type and then unboxed as int, which only
            // works if the enum's base type is int; this is the case for TrackBarThumbState.
            int intIntState = (int) EnumUtility.ConvertToBase(intState);
            return GetRendererInternal(objElement, intIntState);
        }

        /// <summary>
        /// Gets the <see cref="VisualStyleRenderer"/> for the specified <see cref="VisualStyleElement"/> which defines its own Part and State.
        /// </summary>
        /// <param name="objElement">The element to retrieve a renderer for.</param>
        /// <returns>A <see cref="VisualStyleRenderer"/> for the specified element.</returns>
        public static VisualStyleRenderer GetRenderer(VisualStyleElement objElement)
        {
            // Uses the state already carried by the element.
            return GetRendererInternal(objElement, objElement.State);
        }

        /// <summary>
        /// Specifies whether visual styles are supported by the operating system and the Microsoft® Windows® XP theme used.
        /// </summary>
        /// <returns>True if visual styles are supported; otherwise, False.</returns>
        public static bool IsSupported
        {
            get { return VisualStyleRenderer.IsSupported; }
        }

        /// <summary>
        /// Specifies whether visual styles are supported for the specifed <see cref="VisualStyleElement"/>.
        /// </summary>
        /// <returns>True if visual styles are supported for the specifed <see cref="VisualStyleElement"/>; otherwise, False.</returns>
        public static bool IsElementSupported(VisualStyleElement objElement)
        {
            // IsElementDefined is only reached when visual styles are on, so every caller can
            // safely check a part with this method before asking for a renderer.
            return IsSupported && VisualStyleRenderer.IsElementDefined(objElement);
        }
    }
}
