/*
 * Implements a token text box: a flow-laid-out list of tokens in which the user moves a Win32
 * caret between tokens, selects tokens, or edits one in place through a hidden child text box
 * placed over it. EditMode (Caret, Select or Edit) is the state that the key, mouse, paint,
 * measure and clipboard code all consult. Typing a letter or digit, or pasting text, inserts a new
 * token at the caret inside a UI transaction, and EndEditInternal later commits it or rolls it
 * back. The item and selection collections call back into the control on every change, which
 * re-lays out tokens, switches modes and stops loading state. Tokens marked as loading are
 * reference-counted under a lock and share one animated progress renderer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Privivan.Collections;
using Privivan.Drawing;
using Privivan.Globalization;
using Privivan.Io;
using Privivan.Resource;
using Privivan.Runtime;
using Privivan.Ui;
using Privivan.Ui.Forms;
using Privivan.Windows;
using Privivan.Windows.Win32;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Caret indexes count gaps between tokens: 0 is before the first token and Items.Count is
    /// after the last. The control uses three modes. In Caret mode the Win32 caret is shown. In
    /// Select mode SelectedItems is non-empty. In Edit mode one token, m_objFocusItem, is covered
    /// by EditBox and is neither measured nor drawn by the base layout. Most keyboard and mouse
    /// handling depends on these modes.
    /// </summary>
    public class TokenTextBoxControl : FlowItemControl, ITokenTextBoxControl, IFlowItemControl, IUiOperationControl, IAutoCompleteTextBoxProvider
    {
        #region Private classes

        /// <summary>
        /// Exposes the inline edit box as an auto-complete text box. Outside edit mode it reports
        /// read-only defaults, and setters throw NotSupportedException.
        /// </summary>
        private class TokenAutoCompleteTextBoxWrapper : DisposableObject, IAutoCompleteTextBox
        {
            /// <summary>
            /// Set in the constructor and set to null again in Dispose; every property below reads
            /// through it.
            /// </summary>
            private TokenTextBoxControl m_objOwner;

            /// <summary>
            /// Reading EditBox creates the owner's edit box if it does not exist yet, so creating a
            /// wrapper also creates the child text box. The three handlers re-raise LostFocus,
            /// MouseDown and KeyDown with this wrapper as the sender, so subscribers see the
            /// wrapper and never the inner text box.
            /// </summary>
            public TokenAutoCompleteTextBoxWrapper(TokenTextBoxControl objOwner)
            {
                m_objOwner = objOwner;

                Control objControl = m_objOwner.EditBox;
                objControl.LostFocus += this.EditBox_LostFocus;
                objControl.MouseDown += this.EditBox_MouseDown;
                objControl.KeyDown += this.EditBox_KeyDown;
            }

            protected TokenTextBoxControl Owner
            {
                get { return m_objOwner; }
            }

            protected TokenTextBoxControl.TokenItemTextBox EditBox
            {
                get { return this.Owner.EditBox; }
            }

            /// <summary>
            /// Every IAutoCompleteTextBox member below branches on this. While the owner is in Edit
            /// mode the wrapper forwards to the edit box. Otherwise getters return fixed defaults,
            /// and setters throw.
            /// </summary>
            protected bool IsCurrentlyEditing
            {
                get { return this.Owner.IsCurrentlyEditing; }
            }

            /// <summary>
            /// Forwards the edit box's key-down to wrapper subscribers. It also runs for the
            /// replayed key that BeginEditMode sends through FireOnKeyDown, not only for real key
            /// presses.
            /// </summary>
            private void EditBox_KeyDown(object sender, KeyEventArgs e)
            {
                this.OnKeyDown(e);
            }

            private void EditBox_MouseDown(object sender, MouseEventArgs e)
            {
                this.OnMouseDown(e);
            }

            private void EditBox_LostFocus(object sender, EventArgs e)
            {
                this.OnLostFocus(e);
            }

            protected virtual void OnMouseDown(MouseEventArgs e)
            {
                if (this.MouseDown != null)
                {
                    MouseDown(this, e);
                }
            }

            protected virtual void OnKeyDown(KeyEventArgs e)
            {
                if (this.KeyDown != null)
                {
                    KeyDown(this, e);
                }
            }

            protected virtual void OnLostFocus(EventArgs e)
            {
                if (this.LostFocus != null)
                {
                    LostFocus(this, e);
                }
            }

            protected virtual void OnScroll(ScrollEventArgs e)
            {
                if (this.Scroll != null)
                {
                    Scroll(this, e);
                }
            }

            #region IAutoCompleteTextBox Members

            public Control Control
            {
                get { return this.Owner.EditBox; }
            }

            /// <summary>
            /// Outside edit mode this reports true. In edit mode it reports the edit box's own
            /// flag, which the owner's EditBox getter sets to true when it creates the box.
            /// </summary>
            public bool AcceptsTab
            {
                get { return !this.IsCurrentlyEditing || this.EditBox.AcceptsTab; }
            }

            /// <summary>
            /// Reports read-only whenever no token is being edited, which matches the setters below
            /// that throw in that state.
            /// </summary>
            public bool IsReadOnly
            {
                get { return !this.IsCurrentlyEditing || this.EditBox.ReadOnly; }
            }

            /// <summary>
            /// Outside edit mode the getter returns null rather than an empty string. Setting the
            /// text while editing raises the edit box's TextChanged, which makes the owner re-lay
            /// out.
            /// </summary>
            public string Text
            {
                get { return this.IsCurrentlyEditing ? this.EditBox.Text : null; }
                set
                {
                    if (this.IsCurrentlyEditing)
                    {
                        this.EditBox.Text = value;
                    }
                    else
                    {
                        throw new NotSupportedException();
                    }
                }
            }

            public int SelectionStart
            {
                get { return this.IsCurrentlyEditing ? this.EditBox.SelectionStart : 0; }
                set
                {
                    if (this.IsCurrentlyEditing)
                    {
                        this.EditBox.SelectionStart = value;
                    }
                    else
                    {
                        throw new NotSupportedException();
                    }
                }
            }

            public int SelectionLength
            {
                get { return this.IsCurrentlyEditing ? this.EditBox.SelectionLength : 0; }
                set
                {
                    if (this.IsCurrentlyEditing)
                    {
                        this.EditBox.SelectionLength = value;
                    }
                    else
                    {
                        throw new NotSupportedException();
                    }
                }
            }

            public string SelectedText
            {
                get { return this.IsCurrentlyEditing ? this.EditBox.SelectedText : null; }
                set
                {
                    if (this.IsCurrentlyEditing)
                    {
                        this.EditBox.SelectedText = value;
                    }
                    else
                    {
                        throw new NotSupportedException();
                    }
                }
            }

            /// <summary>
            /// The returned point is in the edit box's coordinates. Outside edit mode it is the
            /// origin (0, 0), which callers cannot tell apart from a real position at the origin.
            /// </summary>
            public Point GetPositionFromCharIndex(int intCharIndex)
            {
                return this.IsCurrentlyEditing
                    ? this.EditBox.GetPositionFromCharIndex(intCharIndex)
                    : new Point();
            }

            /// <summary>
            /// Delegates to the owner instead of the edit box, so the result does not depend on the
            /// edit mode or on whether the box is visible.
            /// </summary>
            public Form FindForm()
            {
                return this.Owner.FindForm();
            }

            public Point Location
            {
                get { return this.IsCurrentlyEditing ? this.EditBox.Location : new Point(); }
            }

            public Size Size
            {
                get { return this.IsCurrentlyEditing ? this.EditBox.Size : new Size(); }
            }

            /// <summary>
            /// Falls back to the owner's font outside edit mode. While editing, the two usually
            /// match, because BeginEditMode copies the owner's font into the edit box.
            /// </summary>
            public Font Font
            {
                get { return this.IsCurrentlyEditing ? this.EditBox.Font : this.Owner.Font; }
            }

            public event EventHandler LostFocus;

            public event ScrollEventHandler Scroll;

            public event KeyEventHandler KeyDown;

            public event MouseEventHandler MouseDown;
            #endregion

            /// <summary>
            /// Unhooks from the edit box only while the owner is alive, because a disposed owner's
            /// edit box may already be gone.
            /// </summary>
            protected override void Dispose(bool bIsDisposing)
            {
                if (!this.IsDisposed)
                {
                    if (bIsDisposing)
                    {
                        if (m_objOwner != null)
                        {
                            if (!m_objOwner.IsDisposed)
                            {
                                Control objControl = m_objOwner.EditBox;
                                objControl.LostFocus -= this.EditBox_LostFocus;
                                objControl.MouseDown -= this.EditBox_MouseDown;
                                objControl.KeyDown -= this.EditBox_KeyDown;
                            }
                            // The owner reference is dropped whether or not the owner was still
                            // alive, so the wrapper never touches the owner after disposal.
                            m_objOwner = null;
                        }

                        // Events
                        Scroll = null;
                        LostFocus = null;
                        MouseDown = null;
                        KeyDown = null;
                    }
                }

                base.Dispose(bIsDisposing);
            }
        }

        /// <summary>
        /// Counts nested load requests for one token. It is loading while the count is above zero.
        /// </summary>
        private class AsyncLoadTokenState
        {
            /// <summary>
            /// Volatile and changed only through SafeCounter. Every caller shown here also holds
            /// the owner's m_objLoadTokensLock while it touches the counter.
            /// </summary>
            private volatile int m_intRefCounter;

            public AsyncLoadTokenState(ITokenItem objItem)
            {
                this.Item = objItem;
            }

            public ITokenItem Item { get; private set; }

            /// <summary>
            /// Called once per StartTokenLoading for this token. Nested starts on the same token
            /// raise the count above one.
            /// </summary>
            public int AddRef()
            {
                return SafeCounter.Increment(ref m_intRefCounter);
            }

            /// <summary>
            /// StopTokenLoading treats a result of zero as the last matching stop and then drops
            /// the state from the dictionary.
            /// </summary>
            public int RemoveRef()
            {
                return SafeCounter.Decrement(ref m_intRefCounter);
            }

            public bool IsLoading
            {
                get { return SafeCounter.Get(ref m_intRefCounter) > 0; }
            }
        }

        /// <summary>
        /// Inline editor that the owner places over the token being edited. Marking it
        /// non-selectable keeps it out of the form's own control selection. BeginEditMode focuses
        /// it directly, and the key handlers below hand control back to the owner through EndEdit
        /// and CancelEdit.
        /// </summary>
        protected class TokenItemTextBox : AutoWidthTextBox
        {
            public TokenItemTextBox()
            {
                SetStyle(ControlStyles.Selectable, false);
            }

            #region Properties

            /// <summary>
            /// Hides Control.Parent with a cast. The cast holds because the owner's EditBox getter
            /// adds this box to the owner's own Controls collection.
            /// </summary>
            public TokenTextBoxControl Parent
            {
                get { return (TokenTextBoxControl) base.Parent; }
            }

            #endregion

            #region Events

            /// <summary>
            /// Lets the owner run this box's key-down logic, and raise KeyDown to subscribers,
            /// without a real key press. BeginEditMode uses it to replay the last character of the
            /// starting text.
            /// </summary>
            public void FireOnKeyDown(KeyEventArgs e)
            {
                OnKeyDown(e);
            }
            #endregion

            #region Protected methods
            /// <summary>
            /// Tab, Back, Return and Escape are kept out of dialog processing, so the edit box gets
            /// them in OnKeyDown to end or cancel the edit.
            /// </summary>
            protected override bool IsInputKey(Keys keyData)
            {
                switch (keyData)
                {
                    case Keys.Tab:
                    case Keys.Back:
                    case Keys.Return:
                    case Keys.Escape:
                        return true;
                    default:
                        return base.IsInputKey(keyData);
                }
            }

            protected override void OnKeyDown(KeyEventArgs e)
            {
                // The base call raises KeyDown first. Subscribers such as the auto-complete
                // wrapper therefore see Tab, Back, Return and Escape before the edit is ended or
                // cancelled below, and the switch ignores whatever they set on e.
                base.OnKeyDown(e);

                switch (e.KeyCode)
                {
                    case Keys.Tab:
                        {
                            // Tab commits the edit and EndEdit refocuses the owner, so focus stays
                            // in the control instead of moving to the next control on the form.
                            e.Handled = true;
                            e.SuppressKeyPress = true;
                            this.Parent.EndEdit();
                        }
                        break;

                    case Keys.Back:
                        {
                            // Backspace in an empty new token cancels it and selects the token
                            // before it, so a second Backspace, now handled by the owner in Select
                            // mode, deletes that token. Example: caret 3, so the new token was
                            // inserted at 3; cancelling removes it, the index becomes 2, token 2
                            // is selected and the caret is set to 3. Backspace in an empty
                            // existing token falls through to normal text box handling.
                            if (string.IsNullOrEmpty(Text))
                            {
                                TokenTextBoxControl objOwner = this.Parent;

                                if (objOwner.IsNewItem)
                                {
                                    e.Handled = true;
                                    e.SuppressKeyPress = true;
                                    int intOldIndex = objOwner.CaretIndex;
                                    objOwner.CancelEdit();
                                    intOldIndex--;

                                    // The result is false when the decremented index had to be
                                    // clamped, for example -1 when the cancelled token was the
                                    // first one. Then nothing is selected and the caret stays
                                    // where it was.
                                    if (objOwner.AdjustCaretIndex(ref intOldIndex))
                                    {
                                        if (intOldIndex >= 0 && intOldIndex < objOwner.Items.Count)
                                        {
                                            ITokenItem objOldItem = objOwner.Items[intOldIndex];
                                            objOwner.CaretIndex = intOldIndex + 1;
                                            objOwner.SelectedItems.Clear();
                                            objOwner.SelectedItems.Add(objOldItem);
                                        }
                                    }
                                }
                            }
                        }
                        break;

                    case Keys.Return:
                        {
                            // Shift+Return is left to the base handling, and plain Return commits.
                            if (!e.Shift)
                            {
                                e.Handled = true;
                                e.SuppressKeyPress = true;
                                this.Parent.EndEdit();
                            }
                        }
                        break;

                    case Keys.Escape:
                        {
                            // Escape cancels the edit. A new token is removed. An existing token
                            // keeps its old text, because EndEditInternal writes EditBox.Text back
                            // only on commit.
                            e.Handled = true;
                            e.SuppressKeyPress = true;
                            this.Parent.CancelEdit();
                        }
                        break;
                }
            }

            protected override void OnKeyPress(KeyPressEventArgs e)
            {
                // A comma or semicolon ends the current token instead of being typed into it.
                if (e.KeyChar == ',' || e.KeyChar == ';')
                {
                    e.Handled = true;
                    this.Parent.EndEdit();
                }
                // The base call still raises KeyPress to subscribers, and for a separator Handled
                // is already true and the edit has already ended.
                base.OnKeyPress(e);
            }

            /// <summary>
            /// The base handler runs first, then the owner re-lays out. MeasureItem sizes the
            /// edited token from EditBox.Size, so tokens after it move whenever the box's size
            /// changes with its text.
            /// </summary>
            protected override void OnTextChanged(EventArgs e)
            {
                base.OnTextChanged(e);
                Parent.AdjustSize();
            }

            #endregion

            #region IsDisposed

            protected override void Dispose(bool bIsDisposing)
            {
                base.Dispose(bIsDisposing);
            }

            #endregion
        }

        /// <summary>
        /// Token list bound to one owner control, with lookup by text. Subclasses choose through
        /// DisposeItems whether the list owns its tokens, and they route change notifications to
        /// the owner.
        /// </summary>
        public abstract class TokenItemCollectionBase : ListBase<ITokenItem>
        {
            #region Private variables

            private TokenTextBoxControl m_objOwner;

            #endregion

            #region Constructor & destructor

            protected TokenItemCollectionBase(TokenTextBoxControl objOwner)
            {
                m_objOwner = objOwner;
            }

            #endregion

            #region Properties

            protected TokenTextBoxControl Owner
            {
                get { return m_objOwner; }
            }

            /// <summary>
            /// Linear scan that returns the first token whose Text equals strText under the given
            /// comparison. A null strText matches a token whose Text is null, as string.Equals
            /// does. objOutItem is null when nothing matches.
            /// </summary>
            public bool TryGetItem(string strText, StringComparison intComparisonType, out ITokenItem objOutItem)
            {
                objOutItem = null;
                foreach (ITokenItem objItem in this)
                {
                    if (string.Equals(strText, objItem.Text, intComparisonType))
                    {
                        objOutItem = objItem;
                        return true;
                    }
                }
                return false;
            }

            public bool Contains(string strText, StringComparison intComparisonType)
            {
                ITokenItem objItem = null;
                return TryGetItem(strText, intComparisonType, out objItem);
            }

            #endregion

            #region IsDisposed

            /// <summary>
            /// The list is cleared while Owner is still set. Subclass notifications raised during
            /// the clear can therefore still reach the control; only after that is the reference
            /// dropped.
            /// </summary>
            protected override void Dispose(bool bIsDisposing)
            {
                if (!IsDisposed)
                {
                    if (bIsDisposing)
                    {
                        // Dispose managed objects
                        Clear(true);
                        m_objOwner = null;
                    }
                }
                base.Dispose(bIsDisposing);
            }

            #endregion
        }

        /// <summary>
        /// The control's own Items list. It owns its tokens (DisposeItems is true) and reports both
        /// the before-change and the after-change notifications to the control.
        /// </summary>
        public class TokenItemCollection : TokenItemCollectionBase
        {
            #region Constructor & destructor

            public TokenItemCollection(TokenTextBoxControl objOwner)
                : base(objOwner)
            {
            }

            #endregion

            protected override bool DisposeItems
            {
                get { return true; }
            }

            /// <summary>
            /// Inserting sets the parent. Removal clears it only when not disposing, so items being
            /// disposed are not touched after disposal.
            /// </summary>
            protected override void InsertCore(int intIndex, ITokenItem objItem)
            {
                objItem.Parent = Owner;
                base.InsertCore(intIndex, objItem);
            }

            protected override void RemoveCore(int intIndex, ITokenItem objItem, bool bIsDisposing)
            {
                if (!bIsDisposing)
                {
                    objItem.Parent = null;
                }

                base.RemoveCore(intIndex, objItem, bIsDisposing);
            }

            /// <summary>
            /// The control handles the change before the base handler runs. For a removal, this
            /// stops the token's loading state while the token is still in the list.
            /// </summary>
            protected override void OnListChanging(ListBaseChangingEventArgs e)
            {
                Owner.OnItemsChanging(e);
                base.OnListChanging(e);
            }

            protected override void OnListChanged(ListBaseChangedEventArgs e)
            {
                Owner.OnItemsChanged(e);
                base.OnListChanged(e);
            }
        }

        /// <summary>
        /// Holds references to tokens that live in Items. DisposeItems is false, so clearing or
        /// disposing the selection never disposes the tokens themselves. Only after-change
        /// notifications go to the owner, and they drive the switch between Select and Caret modes.
        /// </summary>
        public class SelectedTokenItemCollection : TokenItemCollectionBase
        {
            #region Constructor & destructor

            public SelectedTokenItemCollection(TokenTextBoxControl objOwner)
                : base(objOwner)
            {
            }

            #endregion

            protected override bool DisposeItems
            {
                get { return false; }
            }

            protected override void OnListChanged(ListBaseChangedEventArgs e)
            {
                Owner.OnSelectedItemsChanged(e);
                base.OnListChanged(e);
            }
        }

        /// <summary>
        /// CreateDescriptorInstance returns this type for every item. It adds nothing to
        /// FlowItemDescriptor.
        /// </summary>
        private class TokenItemDescriptor : FlowItemDescriptor
        {
            public TokenItemDescriptor()
            {
            }
        }

        #endregion

        #region Private variables

        /// <summary>
        /// Width of the Win32 caret in pixels. GetCaretLocation also keeps the caret this far from
        /// the right edge of the canvas when the next position would overflow.
        /// </summary>
        private const int CARET_WIDTH = 1;
        /// <summary>
        /// Each constant ending in Text is the string form used by a DefaultValue attribute and has
        /// to describe the same value as its field: the padding text with DefaultPadding, the back
        /// color text with DefaultBackColor, and the progress color text with
        /// DefaultProgressCircleColor.
        /// </summary>
        private const string DefaultPaddingText = "2, 2, 2, 2";
        /// <summary>
        /// Horizontal gap between tokens in pixels. It is also added between lines when Up and Down
        /// probe the neighbouring line, and MoveCaret uses it to centre the caret in the gap.
        /// </summary>
        private const int DefaultTokenSpace = 5;
        private static readonly Padding DefaultPadding = new Padding(2);
        private const string DefaultBackColorText = "Window";
        private static readonly Color DefaultBackColor = SystemColors.Window;
        private const string DefaultProgressCircleColorText = "Blue";
        private static readonly Color DefaultProgressCircleColor = Color.Blue;
        /// <summary>
        /// Null, so by default no cue is drawn, because OnPaint requires a non-empty CueText.
        /// </summary>
        private const string DefaultCueText = null;

        /// <summary>
        /// Tamaño del control de proceso (cuadrado)
        /// </summary>
        public const int ProgressSize = 16; // en píxeles

        /// <summary>
        /// Both flags start true, matching the DefaultValue attributes on AllowInplaceEditing and
        /// AllowNew.
        /// </summary>
        private bool m_bAllowInplaceEditing = true;
        private bool m_bAllowNew = true;

        private SelectedTokenItemCollection m_objSelectedItems;
        /// <summary>
        /// Gap index kept in the range 0..Items.Count by the CaretIndex setter, which clamps every
        /// assignment.
        /// </summary>
        private int m_intCaretIndex;
        /// <summary>
        /// Written only through the EditMode property, whose setter also shows or hides the caret
        /// to match the new mode.
        /// </summary>
        private ETokenEditMode m_intEditMode;
        /// <summary>
        /// Serialises EnterNewItemMode and EndEditInternal. Monitor locks are re-entrant on one
        /// thread, so an event handler raised inside either method can call EndEdit without
        /// deadlocking.
        /// </summary>
        private readonly object m_objEditLock = new object();
        /// <summary>
        /// True from EnterNewItemMode until the new token is committed or cancelled. While it is
        /// set, a second EnterNewItemMode returns false instead of opening another new token.
        /// </summary>
        private bool m_bIsNewItem;
        /// <summary>
        /// The token under the edit box. MeasureItem, DrawItem and MoveEditBox compare items with
        /// it by reference, and only while IsCurrentlyEditing is true.
        /// </summary>
        private ITokenItem m_objFocusItem;
        /// <summary>
        /// Not null only while a new token is open. EndEditInternal ends it with commit or
        /// rollback, and EndUiTransaction requires it to be the top of the transaction stack at
        /// that moment.
        /// </summary>
        private IDisposable m_objNewItemTransaction;
        private TokenUiTransactionStack m_objTransactions;

        private TokenItemTextBox m_objEditBox;
        /// <summary>
        /// Records whether the caret has actually been shown, so ShowCaret and HideCaret are called
        /// only on a real change of state.
        /// </summary>
        private bool m_bCaretVisible;
        private string m_strCueText;

        /* Estilos */
        private TokenItemStyle m_objItemNormalStyle;
        /// <summary>
        /// Every style field is created on first read by its property, with system-color defaults,
        /// and disposed in Dispose.
        /// </summary>
        private TokenItemStyle m_objItemSelectedStyle;
        private TokenItemStyle m_objItemErrorNormalStyle;
        private TokenItemStyle m_objItemErrorSelectedStyle;
        private TokenItemStyle m_objItemLoadingNormalStyle;
        private TokenItemStyle m_objItemLoadingSelectedStyle;
        private TokenItemNormalStateStyle m_objItemDisabledStyle;

        /// <summary>
        /// Tokens cargando de forma asíncronica
        /// </summary>
        private readonly object m_objLoadTokensLock = new object();

        /// <summary>
        /// Maps each loading token to its reference count. Created lazily by LoadTokens, and every
        /// loading method shown uses it only while holding m_objLoadTokensLock.
        /// </summary>
        private Dictionary<ITokenItem, AsyncLoadTokenState> m_objLoadTokens;

        /// <summary>
        /// El control utilizado para dibujar el estado de la progresión del token (Animación de progreso).
        /// </summary>
        private FireFoxProgressRenderer m_objProgressRenderer;

        /// <summary>
        /// Copied into the renderer when the renderer is created, and pushed to it by the
        /// ProgressCircleColor setter on later changes.
        /// </summary>
        private Color m_intProgressCircleColor = DefaultProgressCircleColor;

        #endregion

        #region Constructor & destructor
        /// <summary>
        /// StandardClick and StandardDoubleClick make the control raise Click and DoubleClick, and
        /// Selectable lets it take focus, so it receives keys and owns a caret. The three
        /// assignments go through the overrides below, so the initial values match their
        /// DefaultValue attributes.
        /// </summary>
        public TokenTextBoxControl()
            : base()
        {
            SetStyle(ControlStyles.StandardClick | ControlStyles.Selectable | ControlStyles.StandardDoubleClick, true);
            Padding = DefaultPadding;
            Space = DefaultTokenSpace;
            BackColor = DefaultBackColor;
        }
        #endregion

        #region Loading token functionality

        /// <summary>
        /// Created on first access. Every caller shown holds m_objLoadTokensLock, so creation and
        /// lookups do not race.
        /// </summary>
        [Browsable(false)]
        private Dictionary<ITokenItem, AsyncLoadTokenState> LoadTokens
        {
            get
            {
                // Perezoso
                if (m_objLoadTokens == null)
                {
                    m_objLoadTokens = new Dictionary<ITokenItem, AsyncLoadTokenState>();   
                }
                return m_objLoadTokens;
            }
        }

        /// <summary>
        /// Reference-counts loading per token: each Start must be paired with a Stop. The first
        /// token to start loading creates the shared progress renderer once, with a radius of half
        /// the line height, and starts its animation.
        /// </summary>
        public void StartTokenLoading(ITokenItem objToken)
        {
            lock (m_objLoadTokensLock)
            {
                AsyncLoadTokenState objState;
                if (!LoadTokens.TryGetValue(objToken, out objState))
                {
                    objState = new AsyncLoadTokenState(objToken);
                    LoadTokens.Add(objToken, objState);
                }
                objState.AddRef();

                // The count is 1 whenever exactly one token is loading, so the animation starts
                // when the first token begins loading. A second start on that same token also
                // reaches this branch and calls Start on the renderer again. Starting another
                // token while one already loads leaves the count at 2 and skips it.
                if (LoadTokens.Count == 1)
                {
                    if (m_objProgressRenderer == null)
                    {
                        // The renderer is created once and then kept for the control's lifetime,
                        // so later changes to Font or LineHeight do not resize it. LineHeight
                        // already includes the 8 extra pixels; a base line height of 16 gives a
                        // radius of (16 + 8) / 2 = 12.
                        m_objProgressRenderer = new FireFoxProgressRenderer(this)
                        {
                            Radius = (int)(LineHeight / 2),
                            CircleSize = 4,
                            CircleBorderWidth = 1,
                            CurrentCircleColor = ProgressCircleColor,
                            CircleBorderColor = Color.Transparent,
                            CustomDraw = true,
                            Text = string.Empty,
                        };
                    }
                    m_objProgressRenderer.Start();
                }
                AdjustSize();
            }
        }

        /// <summary>
        /// Throws if the token has no loading state. The state is removed only when its count
        /// reaches zero, and the animation stops only when no token is loading at all.
        /// </summary>
        public void StopTokenLoading(ITokenItem objToken)
        {
            lock (m_objLoadTokensLock)
            {
                AsyncLoadTokenState objState;
                if (!LoadTokens.TryGetValue(objToken, out objState))
                {
                    throw new ArgumentException("The specified token is not loading!", "objToken");
                }

                if (objState.RemoveRef() == 0)
                {
                    LoadTokens.Remove(objToken);
                }

                // The renderer is only stopped, not disposed, so the next StartTokenLoading reuses
                // it.
                if (LoadTokens.Count == 0 && m_objProgressRenderer != null)
                {
                    m_objProgressRenderer.Stop();
                }
                AdjustSize();
            }
        }

        /// <summary>
        /// A token counts as loading while it has an entry. StopTokenLoading removes the entry only
        /// when the token's count reaches zero, so nested starts keep this true until the last
        /// stop.
        /// </summary>
        public bool IsLoadingToken(ITokenItem objToken)
        {
            lock (m_objLoadTokensLock)
            {
                return LoadTokens.ContainsKey(objToken);
            }
        }

        [Browsable(false)]
        public bool IsLoadingTokens
        {
            get
            {
                lock (m_objLoadTokensLock)
                {
                    return LoadTokens.Count > 0;
                }
            }
        }

        /// <summary>
        /// Draws the current frame of the shared animation into rcBounds, with a transparent
        /// background. Before the first StartTokenLoading there is no renderer, and nothing is
        /// drawn. The caller decides which token bounds are passed.
        /// </summary>
        public void DrawTokenProgress(Graphics objGraphics, RectangleF rcBounds)
        {
            if (m_objProgressRenderer != null)
            {
                m_objProgressRenderer.Draw(objGraphics, ref rcBounds, Color.Transparent);
            }
        }

        /// <summary>
        /// Assigning the current color is ignored. Before a renderer exists, the value is only
        /// stored and applied when the renderer is created.
        /// </summary>
        [DefaultValue(typeof(Color), DefaultProgressCircleColorText)]
        public Color ProgressCircleColor
        {
            get { return m_intProgressCircleColor; }
            set
            {
                if (value != m_intProgressCircleColor)
                {
                    m_intProgressCircleColor = value;
                    if (m_objProgressRenderer != null)
                    {
                        m_objProgressRenderer.CurrentCircleColor = value;
                    }
                }
            }
        }

        #endregion

        #region Show cue text if no focus

        /// <summary>
        /// These overrides and the new Padding only delegate to the base. They exist to carry
        /// DefaultValue attributes that match the constructor, so the designer treats those values
        /// as defaults.
        /// </summary>
        [DefaultValue(typeof(Color), DefaultBackColorText)]
        public override Color BackColor
        {
            get { return base.BackColor; }
            set { base.BackColor = value; }
        }

        /// <summary>
        /// new hides the base Padding, but both read and write base.Padding, so code holding the
        /// base type sees the same value.
        /// </summary>
        [DefaultValue(typeof(Padding), DefaultPaddingText)]
        public new Padding Padding
        {
            get { return base.Padding; }
            set { base.Padding = value; }
        }

        [DefaultValue(DefaultTokenSpace)]
        public override int Space
        {
            get { return base.Space; }
            set { base.Space = value; }
        }

        /// <summary>
        /// The setter always throws NotSupportedException. The attributes keep the property out of
        /// the property grid, out of IntelliSense and out of designer serialization.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text
        {
            get { return base.Text; }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Placeholder drawn by OnPaint while the control is empty. Changing it repaints and raises
        /// CueTextChanged, and Localizable lets the designer store one value per culture.
        /// </summary>
        [Localizable(true)]
        [DefaultValue(DefaultCueText)]
        public string CueText
        {
            get { return m_strCueText; }
            set
            {
                if (value != m_strCueText)
                {
                    m_strCueText = value;
                    Invalidate();
                    OnCueTextChanged(EventArgs.Empty);
                }
            }
        }

        protected virtual void OnCueTextChanged(EventArgs e)
        {
            if (CueTextChanged != null)
            {
                CueTextChanged(this, e);
            }
        }

        /// <summary>
        /// The field: target puts NonSerialized on the event's backing field, so binary
        /// serialization of the control skips its handlers. The other events in this class use the
        /// same pattern.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler CueTextChanged;

        #endregion

        #region Styles

        /// <summary>
        /// Created on first read with system-color defaults and serialized by content, so the
        /// designer writes the nested property values instead of replacing the instance. The nested
        /// initializers Normal = { ... } and Hover = { ... } set properties on sub-objects that
        /// TokenItemStyle already holds; they do not create new ones.
        /// </summary>
        [Category("Style")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TokenItemStyle ItemNormalStyle
        {
            get
            {
                if (m_objItemNormalStyle == null)
                {
                    m_objItemNormalStyle = new TokenItemStyle
                    {
                        Normal =
                        {
                            DefaultCloseButtonColor = SystemColors.ControlDark,
                            DefaultForeColor = SystemColors.ControlText,
                            DefaultBackColor = Color.Transparent,
                            DefaultBorderColor = Color.Transparent
                        },
                        Hover =
                        {
                            DefaultCloseButtonColor = SystemColors.ControlDark,
                            DefaultCloseButtonHoverColor = SystemColors.Highlight,
                            DefaultForeColor = SystemColors.ControlText,
                            DefaultBackColor = SystemColors.Control,
                            DefaultBorderColor = SystemColors.ControlDark
                        }
                    };
                }
                return m_objItemNormalStyle;
            }
        }

        /// <summary>
        /// Same layout as ItemNormalStyle on a highlight background. The hover background is
        /// ControlPaint.Light of the highlight color, a lighter shade of the same color.
        /// </summary>
        [Category("Style")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TokenItemStyle ItemSelectedStyle
        {
            get
            {
                if (m_objItemSelectedStyle == null)
                {
                    m_objItemSelectedStyle = new TokenItemStyle
                    {
                        Normal =
                        {
                            DefaultCloseButtonColor = Color.White,
                            DefaultForeColor = SystemColors.HighlightText,
                            DefaultBackColor = SystemColors.Highlight,
                            DefaultBorderColor = Color.Transparent
                        },
                        Hover =
                        {
                            DefaultCloseButtonColor = Color.White,
                            DefaultCloseButtonHoverColor = SystemColors.HighlightText,
                            DefaultForeColor = SystemColors.HighlightText,
                            DefaultBackColor = ControlPaint.Light(SystemColors.Highlight),
                            DefaultBorderColor = Color.Transparent
                        }
                    };
                }
                return m_objItemSelectedStyle;
            }
        }

        /// <summary>
        /// White text on red, with a lighter red on hover. It is built the same way as the other
        /// styles.
        /// </summary>
        [Category("Style")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TokenItemStyle ItemErrorNormalStyle
        {
            get
            {
                if (m_objItemErrorNormalStyle == null)
                {
                    m_objItemErrorNormalStyle = new TokenItemStyle
                    {
                        Normal =
                        {
                            DefaultCloseButtonColor = Color.White,
                            DefaultForeColor = Color.White,
                            DefaultBackColor = Color.Red,
                            DefaultBorderColor = Color.Transparent
                        },
                        Hover =
                        {
                            DefaultCloseButtonColor = Color.White,
                            DefaultCloseButtonHoverColor = SystemColors.Highlight,
                            DefaultForeColor = Color.White,
                            DefaultBackColor = ControlPaint.Light(Color.Red),
                            DefaultBorderColor = Color.Transparent
                        }
                    };
                }
                return m_objItemErrorNormalStyle;
            }
        }

        [Category("Style")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TokenItemStyle ItemErrorSelectedStyle
        {
            get
            {
                if (m_objItemErrorSelectedStyle == null)
                {
                    m_objItemErrorSelectedStyle = new TokenItemStyle
                    {
                        Normal =
                        {
                            DefaultCloseButtonColor = Color.White,
                            DefaultForeColor = Color.White,
                            DefaultBackColor = Color.DarkRed,
                            DefaultBorderColor = Color.Transparent
                        },
                        Hover =
                        {
                            DefaultCloseButtonColor = Color.White,
                            DefaultCloseButtonHoverColor = SystemColors.Highlight,
                            DefaultForeColor = Color.White,
                            DefaultBackColor = ControlPaint.Light(Color.DarkRed),
                            DefaultBorderColor = Color.Transparent
                        }
                    };
                }
                return m_objItemErrorSelectedStyle;
            }
        }

        /// <summary>
        /// Starts with the same values as ItemNormalStyle, but as a separate instance, so changing
        /// one never changes the other.
        /// </summary>
        [Category("Style")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TokenItemStyle ItemLoadingNormalStyle
        {
            get
            {
                if (m_objItemLoadingNormalStyle == null)
                {
                    m_objItemLoadingNormalStyle = new TokenItemStyle
                    {
                        Normal =
                        {
                            DefaultCloseButtonColor = SystemColors.ControlDark,
                            DefaultForeColor = SystemColors.ControlText,
                            DefaultBackColor = Color.Transparent,
                            DefaultBorderColor = Color.Transparent
                        },
                        Hover =
                        {
                            DefaultCloseButtonColor = SystemColors.ControlDark,
                            DefaultCloseButtonHoverColor = SystemColors.Highlight,
                            DefaultForeColor = SystemColors.ControlText,
                            DefaultBackColor = SystemColors.Control,
                            DefaultBorderColor = SystemColors.ControlDark
                        }
                    };
                }
                return m_objItemLoadingNormalStyle;
            }
        }

        /// <summary>
        /// Starts with the same values as ItemSelectedStyle, again as a separate instance.
        /// </summary>
        [Category("Style")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TokenItemStyle ItemLoadingSelectedStyle
        {
            get
            {
                if (m_objItemLoadingSelectedStyle == null)
                {
                    m_objItemLoadingSelectedStyle = new TokenItemStyle
                    {
                        Normal =
                        {
                            DefaultCloseButtonColor = Color.White,
                            DefaultForeColor = SystemColors.HighlightText,
                            DefaultBackColor = SystemColors.Highlight,
                            DefaultBorderColor = Color.Transparent
                        },
                        Hover =
                        {
                            DefaultCloseButtonColor = Color.White,
                            DefaultCloseButtonHoverColor = SystemColors.HighlightText,
                            DefaultForeColor = SystemColors.HighlightText,
                            DefaultBackColor = ControlPaint.Light(SystemColors.Highlight),
                            DefaultBorderColor = Color.Transparent
                        }
                    };
                }
                return m_objItemLoadingSelectedStyle;
            }
        }

        /// <summary>
        /// A single normal-state style with gray text and a transparent close button and
        /// background. Unlike the other styles, it has no hover state.
        /// </summary>
        [Category("Style")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TokenItemNormalStateStyle ItemDisabledStyle
        {
            get
            {
                if (m_objItemDisabledStyle == null)
                {
                    m_objItemDisabledStyle = new TokenItemNormalStateStyle
                    {
                        DefaultCloseButtonColor = Color.Transparent,
                        DefaultForeColor = SystemColors.GrayText,
                        DefaultBackColor = Color.Transparent,
                        DefaultBorderColor = Color.Transparent
                    };
                }
                return m_objItemDisabledStyle;
            }
        }

        #endregion

        #region Events

        [field: NonSerialized]
        public event EventHandler AllowNewChanged;

        /// <summary>
        /// Raised by BeginEditMode before anything changes. Setting Cancel leaves the mode and the
        /// edit box as they were.
        /// </summary>
        [field: NonSerialized]
        public event TokenItemEditModeChangingEventHandler EditModeChanging;

        [field: NonSerialized]
        public event EventHandler EditModeChanged;

        /// <summary>
        /// Raised only when a non-empty edit is committed. A handler can set Cancel to remove the
        /// token, or change CaretIndex to move the caret elsewhere afterwards.
        /// </summary>
        [field: NonSerialized]
        public event TokenItemEndEditEventHandler ItemEndEdit;
        [field: NonSerialized]
        public event EventHandler AllowInplaceEditingChanged;
        #endregion

        #region Protected methods

        /// <summary>
        /// While IsUpdating is true nothing is painted at all, neither the cue nor the tokens.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (!this.IsUpdating)
            {
                Graphics objGraphics = e.Graphics;

                // The cue text shows only when the control is enabled, not focused, not editing,
                // empty and has a cue. Text is inset 4 pixels vertically. An empty canvas falls
                // through and paints nothing.
                if (Enabled && !this.Focused && !this.IsCurrentlyEditing && Items.Count <= 0 && !string.IsNullOrEmpty(CueText))
                {
                    RectangleF rcClient = this.CanvasRectangle;
                    if (rcClient.Width > 0 && rcClient.Height > 0)
                    {
                        RectangleUtility.DeflateF(ref rcClient, 0, 4);
                        CueBannerUtility.DrawCueBanner(objGraphics, Font, rcClient, StringAlignment.Near, StringAlignment.Near, CueText);

                        return;
                    }                
                }
                else
                {
                    base.OnPaint(e);
                }
            }
        }

        #endregion


        #region Private and Protected Methods and Properties

        /// <summary>
        /// Caret mode shows the Win32 caret, while Select and Edit hide it. Assigning the current
        /// mode does nothing, so the caret is not toggled again.
        /// </summary>
        [Browsable(false)]
        protected ETokenEditMode EditMode
        {
            get { return m_intEditMode; }
            set
            {
                if (value != this.EditMode)
                {
                    m_intEditMode = value;
                    AdjustCaretVisibility();
                }
            }
        }

        /// <summary>
        /// Stack of open UI transactions, created on first use. CreateUiTransaction pushes onto it,
        /// and EndUiTransaction pops from it only when the transaction being ended is the top one.
        /// </summary>
        [Browsable(false)]
        private TokenUiTransactionStack Transactions
        {
            get
            {
                if (m_objTransactions == null)
                {
                    m_objTransactions = new TokenUiTransactionStack();
                }
                return m_objTransactions;
            }
        }

        /// <summary>
        /// Created on first use as a hidden, borderless, single-line child of this control.
        /// AcceptsReturn and AcceptsTab keep Return and Tab in the box, where its OnKeyDown turns
        /// them into EndEdit. Any access, including from an auto-complete wrapper, creates the box.
        /// </summary>
        protected TokenItemTextBox EditBox
        {
            get
            {
                if (m_objEditBox == null)
                {
                    m_objEditBox = new TokenItemTextBox();
                    m_objEditBox.AutoSize = false;
                    m_objEditBox.Multiline = false;
                    m_objEditBox.Visible = false;
                    m_objEditBox.Margin = Padding.Empty;
                    m_objEditBox.Padding = Padding.Empty;
                    m_objEditBox.AcceptsReturn = true;
                    m_objEditBox.AcceptsTab = true;
                    m_objEditBox.ScrollBars = ScrollBars.None;
                    m_objEditBox.BorderStyle = BorderStyle.None;

                    Controls.Add(m_objEditBox);
                }
                return m_objEditBox;
            }
        }

        protected override SizeF MeasureItem(IFlowItem objItem, IFlowItemMeasureEventArgs objArgs, float fltMaxWidth)
        {
            // Is this item being edited?
            if (this.IsCurrentlyEditing && ReferenceEquals(objItem, m_objFocusItem))
            {
                // While editing, the token takes the edit box size plus a 3-pixel margin so the
                // text box fits inside the flow slot. For example, a 40-pixel box reserves 43.
                Size objSize = EditBox.Size;
                objSize.Width += 3;
                return objSize;
            }
            return base.MeasureItem(objItem, objArgs, fltMaxWidth);
        }

        /// <summary>
        /// The edited item is covered by the edit box, so it is not painted underneath.
        /// </summary>
        protected override void DrawItem(IFlowItem objItem, IFlowItemPaintEventArgs e)
        {
            if (this.IsCurrentlyEditing && ReferenceEquals(objItem, m_objFocusItem))
            {
                // Don't draw the edited item
                return;
            }
            base.DrawItem(objItem, e);
        }

        /// <summary>
        /// Can only be shown while focused. An unfocused request leaves the flag false, so a later
        /// call can try again.
        /// </summary>
        [Browsable(false)]
        protected bool CaretVisible
        {
            get { return m_bCaretVisible; }
            set
            {
                if (value != m_bCaretVisible)
                {
                    if (value)
                    {
                        if (Focused)
                        {
                            CaretUtility.ShowCaret(this);
                            m_bCaretVisible = value;
                        }
                    }
                    else
                    {
                        m_bCaretVisible = value;
                        CaretUtility.HideCaret(this);
                    }
                }
            }
        }

        /// <summary>
        /// Called after every mode change and again from OnGotFocus. A request to show the caret
        /// while unfocused is dropped, so focusing later shows it.
        /// </summary>
        protected void AdjustCaretVisibility()
        {
            if (this.EditMode == ETokenEditMode.Caret)
            {
                CaretVisible = true;
            }
            else
            {
                CaretVisible = false;
            }
        }

        /// <summary>
        /// True exactly when EditMode is Edit. The wrapper, MeasureItem, DrawItem and the clipboard
        /// members all branch on it.
        /// </summary>
        [Browsable(false)]
        public bool IsCurrentlyEditing
        {
            get { return this.EditMode == ETokenEditMode.Edit; }
        }

        /// <summary>
        /// Starts typing a new token at the caret with the given initial text. Returns false if a
        /// new item is already being edited, so a second key press or paste does not nest. A
        /// leftover new-item transaction is treated as a broken state and throws.
        /// </summary>
        private bool EnterNewItemMode(string strText)
        {
            lock (m_objEditLock)
            {
                if (IsNewItem)
                {
                    return false;
                }

                ITokenItem objNewItem = null;
                SelectedItems.Clear();

                // Set before AddNew and BeginEditMode, so handlers of ItemAddNew, ItemAdded and
                // EditModeChanging see a new token in progress, and a re-entrant key press returns
                // false above.
                this.IsNewItem = true;

                if (m_objNewItemTransaction != null)
                {
                    throw new ApplicationException("Already in transaction!");
                }
                m_objNewItemTransaction = CreateUiTransaction("New item");

                // The item is inserted before BeginEditMode runs, because that method throws when
                // the item is not in Items.
                objNewItem = AddNew(strText);
                BeginEditMode(objNewItem, true);

                // BeginEditMode may leave the token unedited, when EditModeChanging cancels or
                // AllowInplaceEditing is false. Then the transaction is committed at once, the
                // flag is cleared, and the token stays in Items with its starting text. The method
                // still returns true.
                if ((m_objNewItemTransaction != null) && !(this.IsCurrentlyEditing && ReferenceEquals(m_objFocusItem, objNewItem)))
                {
                    EndUiTransaction(m_objNewItemTransaction, true);
                    m_objNewItemTransaction = null;
                    this.IsNewItem = false;
                }

                return true;
            }
        }

        /// <summary>
        /// Inserts at the caret. The caret itself stays at the same index, so it now sits just
        /// before the new token.
        /// </summary>
        public ITokenItem AddNew(string strText)
        {
            return AddNew(this.CaretIndex, strText);
        }

        /// <summary>
        /// Clamps the index, lets ItemAddNew supply the token object and falls back to a plain
        /// TokenItem. Text is set before insertion, so ItemAdded already sees it. Example: with 2
        /// tokens, index 7 clamps to 2 and the token is appended at the end.
        /// </summary>
        public ITokenItem AddNew(int intIndex, string strText)
        {
            AdjustCaretIndex(ref intIndex);
            ITokenItem objNewItem = null;
            var objArgs = new TokenItemAddNewEventArgs(intIndex);
            OnAddNewItem(objArgs);
            if (objArgs.NewItem != null)
            {
                objNewItem = objArgs.NewItem;
            }
            else
            {
                objNewItem = new TokenItem();
            }
            objNewItem.Text = strText;
            // Insertion sets the token's Parent through TokenItemCollection and then reaches
            // OnItemsChanged, which re-lays out and raises ItemAdded.
            Items.Insert(intIndex, objNewItem);
            return objNewItem;
        }

        /// <summary>
        /// Adds at the caret and opens the token as an existing token, not a new one, so CancelEdit
        /// keeps it. With bEndEdit true the edit is committed at once: empty text removes the
        /// token, and other text raises ItemEndEdit. If BeginEdit did not enter edit mode, EndEdit
        /// does nothing. The returned token may no longer be in Items.
        /// </summary>
        public ITokenItem AddAndEdit(string strText, bool bEndEdit)
        {
            ITokenItem objNewItem = AddNew(strText);
            BeginEdit(objNewItem);
            if (bEndEdit)
            {
                EndEdit();
            }
            return objNewItem;
        }

        [field: NonSerialized]
        public event TokenItemAddNewEventHandler ItemAddNew;
        [field: NonSerialized]
        public event TokenItemEventHandler ItemAdded;
        [field: NonSerialized]
        public event TokenItemEventHandler ItemRemoved;

        /// <summary>
        /// Handlers can set NewItem to supply their own token object. Leaving it null makes AddNew
        /// create a plain TokenItem.
        /// </summary>
        protected virtual void OnAddNewItem(TokenItemAddNewEventArgs e)
        {
            if (ItemAddNew != null)
            {
                ItemAddNew(this, e);
            }
        }

        protected virtual void OnItemAdded(TokenItemEventArgs e)
        {
            if (ItemAdded != null)
            {
                ItemAdded(this, e);
            }
        }

        protected virtual void OnItemRemoved(TokenItemEventArgs e)
        {
            if (ItemRemoved != null)
            {
                ItemRemoved(this, e);
            }
        }

        /// <summary>
        /// Pushes what OnBeginUiTransactionCore returns. Every transaction must later be passed to
        /// EndUiTransaction, in reverse order of creation.
        /// </summary>
        protected IDisposable CreateUiTransaction(string strTransactionName)
        {
            IDisposable objTransaction = OnBeginUiTransactionCore(strTransactionName);
            Transactions.Push(objTransaction);
            return objTransaction;
        }

        /// <summary>
        /// The name is not used by the default implementation. Subclasses can return their own
        /// IDisposable, which OnEndUiTransactionCore receives when it ends.
        /// </summary>
        protected virtual IDisposable OnBeginUiTransactionCore(string strTransactionName)
        {
            return new TokenUiTransaction();
        }

        /// <summary>
        /// The default ends a transaction by disposing it, whether bCommit is true or false.
        /// </summary>
        protected virtual void OnEndUiTransactionCore(IDisposable objTransaction, bool bCommit)
        {
            objTransaction.Dispose();
        }

        /// <summary>
        /// Transactions must end in LIFO order. Ending one that is not on top of the stack, or
        /// ending one when the stack is empty, throws instead of closing the wrong scope.
        /// </summary>
        protected void EndUiTransaction(IDisposable objTransaction, bool bCommit)
        {
            if (this.Transactions.Count == 0)
            {
                throw new ApplicationException("No active transactions!");
            }
            if (!ReferenceEquals(Transactions.Peek(), objTransaction))
            {
                throw new ApplicationException("Unexpected transaction!");
            }

            // The transaction is popped before OnEndUiTransactionCore runs, so the stack is
            // already correct if that call throws.
            Transactions.Pop();
            OnEndUiTransactionCore(objTransaction, bCommit);
        }

        /// <summary>
        /// Called from OnLayout, so the box follows its token when tokens reflow. It does nothing
        /// outside edit mode or when no token is focused.
        /// </summary>
        private void MoveEditBox()
        {
            if (IsCurrentlyEditing)
            {
                ITokenItem objItem = m_objFocusItem;
                if (objItem != null)
                {
                    Point pntLocation = GetEditLocation(objItem);
                    MoveEditBox(pntLocation);
                }
            }
        }

        private void MoveEditBox(Point pntEditLocation)
        {
            if (IsCurrentlyEditing)
            {
                // Moves the box's native window directly. Reading EditBox.Handle creates the
                // handle if it does not exist yet.
                NativeMethods.SetWindowPos(EditBox.Handle, pntEditLocation);
            }
        }

        private Point GetEditLocation(ITokenItem objItem)
        {
            // Set the edit box position and size
            RectangleF rcOwner = CanvasRectangle;

            // Item bounds are relative to the canvas, so they are offset by the canvas origin into
            // client coordinates.
            RectangleF rcItem = ArrangableItemUtility.GetBounds(objItem);
            PointF pntOwner = rcOwner.Location;

            // Example: item bounds at (10.2, 30) with a canvas origin of (2, 2) become (12.2, 32).
            // With an ITEM_PADDING of 3, the box goes to (17, 35): ceil(15.2) + 1 for X and
            // ceil(35) for Y.
            RectangleUtility.OffsetF(ref rcItem, ref pntOwner);

            // Places the edit box at the item's padded content origin in client coordinates, one
            // pixel to the right, with values rounded up to whole pixels.
            return new Point(
                (int)Math.Ceiling(rcItem.Left + TokenItem.ITEM_PADDING) + 1,
                (int)Math.Ceiling(rcItem.Top + TokenItem.ITEM_PADDING));
        }

        /// <summary>
        /// Set only inside this class. It is true while a new token's edit and its transaction are
        /// open.
        /// </summary>
        [Browsable(false)]
        public bool IsNewItem
        {
            get { return m_bIsNewItem; }
            private set { m_bIsNewItem = value; }
        }

        /// <summary>
        /// Edits the first token in selection order, which is not necessarily the leftmost one on
        /// screen. With nothing selected, nothing is edited.
        /// </summary>
        public void BeginEditSelected()
        {
            ITokenItem objItem = ListUtility.GetFirst(this.SelectedItems);
            if (objItem != null)
            {
                BeginEdit(objItem);
            }
        }

        /// <summary>
        /// Edits an existing token. Unlike a new token, cancelling keeps it along with its old
        /// text.
        /// </summary>
        public void BeginEdit(ITokenItem objItem)
        {
            BeginEditMode(objItem, false);
        }

        /// <summary>
        /// Puts the item under the inline edit box. EditModeChanging may cancel, and
        /// AllowInplaceEditing false also leaves the state unchanged; in both cases a caller that
        /// has already opened a new-item transaction must close it. The item must already be in Items.
        /// </summary>
        private void BeginEditMode(ITokenItem objItem, bool bIsNew)
        {
            var objArgs = new TokenItemEditModeChangingEventArgs(objItem, bIsNew);
            OnEditModeChanging(objArgs);
            if (!objArgs.Cancel)
            {
                if (!AllowInplaceEditing)
                {
                    return;
                }

                if (!this.Items.Contains(objItem))
                {
                    throw new ApplicationException("Invalid item!");
                }
                // EditMode is set before AdjustSize so that MeasureItem sees this item as being
                // edited and reserves the edit box width.
                this.EditMode = ETokenEditMode.Edit;

                m_objFocusItem = objItem;
                // A null Text is edited as an empty string.
                string strText = objItem.Text ?? string.Empty;
                Point pntEditLocation = GetEditLocation(objItem);
                // SuspendLayout batches the style and text assignments. Setting Text still raises
                // TextChanged, which makes the owner re-lay out.
                EditBox.SuspendLayout();
                try
                {
                    EditBox.BackColor = this.BackColor;
                    EditBox.ForeColor = this.ForeColor;
                    EditBox.Font = this.Font;
                    EditBox.Text = strText;
                }
                finally
                {
                    EditBox.ResumeLayout();
                }
                // Layout has to be adjusted before the box is moved, and the location is taken
                // before the edit box contents change size.
                AdjustSize();
                MoveEditBox(pntEditLocation);

                // Places the box's caret after the text with nothing selected, so typing continues
                // after the character that opened a new token.
                EditBox.SelectionStart = strText.Length;
                EditBox.SelectionLength = 0;
                EditBox.Visible = true;
                // The control loses focus to the box, so its own OnLostFocus destroys the
                // control's caret for the length of the edit.
                EditBox.Focus();

                if (strText.Length > 0)
                {
                    char charLastCharacter = strText[strText.Length - 1];
                    // Replays the last character of the text as a key-down on the edit box so that
                    // handlers listening to KeyDown (for example an auto-complete wrapper) react
                    // as if that character had just been typed. Nothing is fired for empty text.
                    EditBox.FireOnKeyDown(new KeyEventArgs((Keys)charLastCharacter));
                }

                // Raised last, once the box is placed, filled, visible and focused.
                OnEditModeChanged(EventArgs.Empty);
            }
        }

        protected virtual void OnEditModeChanging(TokenItemEditModeChangingEventArgs e)
        {
            if (this.EditModeChanging != null)
            {
                EditModeChanging(this, e);
            }
        }

        protected virtual void OnEditModeChanged(EventArgs e)
        {
            if (this.EditModeChanged != null)
            {
                EditModeChanged(this, e);
            }
        }

        /// <summary>
        /// Commits and refocuses the control. It does nothing when no token is being edited, which
        /// is why OnMouseDown can call it on every click.
        /// </summary>
        public void EndEdit()
        {
            EndEditInternal(true, true);
        }

        /// <summary>
        /// Cancels and refocuses the control. Only a new token is removed; an existing token keeps
        /// its text.
        /// </summary>
        public void CancelEdit()
        {
            EndEditInternal(false, true);
        }

        /// <summary>
        /// Leaves edit mode and either commits or cancels. On commit with non-empty text,
        /// ItemEndEdit is raised inside a suspended layout and update; if a handler cancels, the
        /// item is removed. On commit with empty text the item is also removed. A new item always
        /// closes its UI transaction, committed or rolled back. Does nothing when not editing. The
        /// edit lock serialises this with EnterNewItemMode.
        /// </summary>
        private void EndEditInternal(bool bCommmit, bool bSetFocus)
        {
            lock (m_objEditLock)
            {
                // Read before anything changes, because IsNewItem is cleared later in this method.
                bool bIsNew = IsNewItem;

                if (IsCurrentlyEditing)
                {
                    if (bSetFocus)
                    {
                        // Focus goes back to the control first. When EditMode becomes Caret just
                        // below, the control is focused and CaretVisible can show the caret.
                        Focus();
                    }

                    // Switching back to Caret mode before touching the item means MeasureItem and
                    // DrawItem treat the item as a normal token again from here on.
                    this.EditMode = ETokenEditMode.Caret;

                    ITokenItem objItem = m_objFocusItem;
                    if (bCommmit)
                    {
                        if (objItem != null)
                        {
                            string strText = EditBox.Text;
                            if (!string.IsNullOrEmpty(strText))
                            {
                                // The text is written back before ItemEndEdit, so handlers see the
                                // committed text on the token.
                                objItem.Text = strText;
                                // The caret goes just after the edited token by default. A handler
                                // may change objArgs.CaretIndex before it is applied.
                                int intCaretIndex = Items.IndexOf(objItem) + 1;

                                // The box is hidden before handlers run so they see the committed
                                // token drawn rather than the edit box over it.
                                EditBox.Visible = false;

                                var objArgs = new TokenItemEndEditEventArgs(this, objItem, bIsNew, intCaretIndex);
                                // Layout and painting are held while handlers run, so anything
                                // they change in Items or on the token is laid out and painted
                                // once afterwards.
                                this.SuspendLayout();
                                try
                                {
                                    this.BeginUpdate();
                                    try
                                    {
                                        OnItemEndEdit(objArgs);
                                    }
                                    finally
                                    {
                                        this.EndUpdate();
                                    }
                                }
                                finally
                                {
                                    this.ResumeLayout();
                                }

                                if (!objArgs.Cancel)
                                {
                                    // Applied through the setter, which clamps it to
                                    // 0..Items.Count, so a handler can set any value.
                                    this.CaretIndex = objArgs.CaretIndex;
                                }
                                else
                                {
                                    // A cancelled commit removes the token, whether it was new or
                                    // an existing one.
                                    Items.Remove(objItem);
                                }
                            }
                            else
                            {
                                // An edit committed with empty text deletes the token. For
                                // example, clearing an existing token's text and pressing Return
                                // removes it.
                                Items.Remove(objItem);
                            }
                        }

                        // The new-token transaction is committed even when the token was just
                        // removed because its text was empty or a handler cancelled ItemEndEdit.
                        if (bIsNew)
                        {
                            EndUiTransaction(m_objNewItemTransaction, true);
                            m_objFocusItem = null;
                            m_objNewItemTransaction = null;
                            this.IsNewItem = false;
                        }
                    }
                    else
                    {
                        // Cancelling an existing token changes nothing here, because its text was
                        // never overwritten. For a new token the token is removed and the
                        // selection cleared before the transaction is ended with bCommit false.
                        if (bIsNew)
                        {
                            if (objItem != null)
                            {
                                Items.Remove(objItem);
                            }
                            m_objFocusItem = null;
                            this.SelectedItems.Clear();
                            EndUiTransaction(m_objNewItemTransaction, false);
                            m_objNewItemTransaction = null;
                            this.IsNewItem = false;
                        }
                    }
                    // Hidden on every path. The commit of empty text and the cancel path did not
                    // hide it earlier.
                    EditBox.Visible = false;
                    OnEditModeChanged(EventArgs.Empty);
                }
            }
        }

        protected virtual void OnItemEndEdit(TokenItemEndEditEventArgs e)
        {
            if (ItemEndEdit != null)
            {
                ItemEndEdit(this, e);
            }
        }

        /// <summary>
        /// When false, BeginEdit and typing still raise EditModeChanging but never enter Edit mode.
        /// A typed letter or pasted text then becomes a committed token immediately, through the
        /// fallback in EnterNewItemMode.
        /// </summary>
        [DefaultValue(true)]
        public bool AllowInplaceEditing
        {
            get { return m_bAllowInplaceEditing; }
            set
            {
                if (m_bAllowInplaceEditing != value)
                {
                    m_bAllowInplaceEditing = value;
                    OnAllowInplaceEditingChanged(EventArgs.Empty);
                }
            }
        }

        protected virtual void OnAllowInplaceEditingChanged(EventArgs e)
        {
            if (AllowInplaceEditingChanged != null)
            {
                AllowInplaceEditingChanged(this, e);
            }
        }

        /// <summary>
        /// Controls only whether letters and digits start a new token. Paste, AddNew and AddAndEdit
        /// do not check it.
        /// </summary>
        [DefaultValue(true)]
        public bool AllowNew
        {
            get { return m_bAllowNew; }
            set
            {
                if (m_bAllowNew != value)
                {
                    m_bAllowNew = value;
                    OnAllowNewChanged(EventArgs.Empty);
                }
            }
        }

        protected virtual void OnAllowNewChanged(EventArgs e)
        {
            if (AllowNewChanged != null)
            {
                AllowNewChanged(this, e);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int CaretIndex
        {
            get { return m_intCaretIndex; }
            set
            {
                AdjustCaretIndex(ref value);
                // The comparison runs after clamping, so a request outside the range that clamps
                // to the current value does not move the caret.
                if (value != this.CaretIndex)
                {
                    m_intCaretIndex = value;
                    // MoveCaret has an effect only while the control has a handle and focus.
                    // Otherwise the index is stored, and OnGotFocus places the caret later.
                    MoveCaret();
                }
            }
        }

        /// <summary>
        /// Clamps to the range 0..Items.Count, where Count means after the last token. Returns
        /// false when clamping was needed, so callers can tell an out-of-range request apart from a
        /// valid one.
        /// </summary>
        protected bool AdjustCaretIndex(ref int intOutCaretIndex)
        {
            if (intOutCaretIndex < 0)
            {
                intOutCaretIndex = 0;
                return false;
            }
            // Example: with 3 tokens, 5 becomes 3 and -2 becomes 0, and both return false; 3 is
            // left unchanged and returns true.
            if (intOutCaretIndex > this.Items.Count)
            {
                intOutCaretIndex = this.Items.Count;
                return false;
            }
            return true;
        }

        [Browsable(false)]
        public override float LineHeight
        {
            // Adds 8 pixels to each line to leave room for token borders and the progress
            // indicator.
            get { return base.LineHeight + 8; }
        }

        protected void MoveCaret()
        {
            MoveCaret(CaretIndex);
        }

        /// <summary>
        /// Positions the Win32 caret; this only works with a handle and focus, because the caret
        /// exists only between OnGotFocus and OnLostFocus. When a token does not start at the left
        /// padding, the caret is pulled back by half the token spacing minus one, so it sits in the
        /// gap. For example, Space 5 gives dx 1.5.
        /// </summary>
        protected void MoveCaret(int intCaretIndex)
        {
            if (IsHandleCreated && Focused)
            {
                // Caret location
                PointF pntCaretLocation = GetCaretLocation(intCaretIndex, ContentAlignment.TopLeft);

                // Adjust location
                float dx = 0;
                // Past the last token there is no token to test, and GetCaretLocation has already
                // added the spacing there.
                if (intCaretIndex < this.Items.Count)
                {
                    if (this.Items[intCaretIndex].Location.X > Padding.Left)
                    {
                        dx = (Space / 2f) - 1;
                    }
                }

                // The 4-pixel downward offset matches the extra room LineHeight adds to each line.
                var pntNewLocation = new Point(
                    (int)(pntCaretLocation.X - dx),
                    (int)(pntCaretLocation.Y + 4));

                CaretUtility.SetCaretPosition(this, pntNewLocation);
            }
        }

        /// <summary>
        /// Returns the point in client coordinates for a gap index. Past the last token, the point
        /// is right of the last token plus Space, clamped to CARET_WIDTH inside the canvas when it
        /// would overflow. With no tokens it is the canvas origin.
        /// </summary>
        protected PointF GetCaretLocation(int intCaretIndex, ContentAlignment intItemAlignment)
        {
            // Owner rc
            RectangleF rcOwner = CanvasRectangle;

            PointF pntLocation;
            int intItemCount = this.Items.Count;
            if (intItemCount > 0)
            {
                if (intCaretIndex >= intItemCount)
                {
                    RectangleF rcLast = ArrangableItemUtility.GetBounds(this.Items[intItemCount - 1]);
                    pntLocation = rcLast.GetTopRight();
                    // Example: a last token with its right edge at 190, Space 5 and a canvas 200
                    // wide gives X 195. A right edge at 197 would give 202, which overflows, so X
                    // becomes 199.
                    if (pntLocation.X + Space < rcOwner.Width)
                    {
                        pntLocation.X += Space;
                    }
                    else
                    {
                        // overflow
                        pntLocation.X = rcOwner.Width - CARET_WIDTH;
                    }

                    // align
                    pntLocation.Y += LayoutUtility.GetAlignmentOffset(Size.Empty, new SizeF(0, rcLast.Height), intItemAlignment, false).Y;
                }
                else
                {
                    // Inside the list the point comes from the bounds of the token at that index,
                    // which is the gap to its left.
                    RectangleF rcCurrent = ArrangableItemUtility.GetBounds(this.Items[intCaretIndex]);
                    pntLocation = LayoutUtility.GetAlignmentLocation(Size.Empty, rcCurrent, intItemAlignment, false);
                }
            }
            else
            {
                pntLocation = new PointF();
            }

            PointF pntOwnerLocation = rcOwner.Location;
            // Converts from canvas coordinates to client coordinates, the space used by the Win32
            // caret and by mouse events.
            PointUtility.OffsetF(ref pntLocation, ref pntOwnerLocation);

            return pntLocation;
        }

        /// <summary>
        /// Maps a client point to a gap index by scanning tokens in order. The first token whose
        /// line is not above the point, and whose right edge is at or right of the point, is the
        /// answer. A point above a token's top also stops on that token, so a point that falls
        /// between lines picks the next line's first token. When nothing matches, the result is
        /// Items.Count.
        /// </summary>
        protected int GetCaretIndex(PointF pntLocation)
        {
            // Owner rc
            RectangleF rcOwner = CanvasRectangle;

            PointF pntOwnerLocation = rcOwner.Location;

            // Moves the point into canvas coordinates, the same space as the item bounds.
            PointF pntAdjLocation = PointUtility.OffsetF(pntLocation, -pntOwnerLocation.X, -pntOwnerLocation.Y);

            int intItemCount = this.Items.Count;
            for (int i = 0; i < intItemCount; i++)
            {
                RectangleF rcItem = ArrangableItemUtility.GetBounds(this.Items[i]);
                // Example: tokens 0 and 1 on the first line have bottom 20 and right edges 50 and
                // 100, and token 2 starts the next line at top 25. A point at (120, 10) passes
                // tokens 0 and 1 because it lies right of them, then stops on token 2 because it
                // lies above its top, giving 2, the end of line one.
                if (pntAdjLocation.Y <= rcItem.Bottom)
                {
                    if (pntAdjLocation.X <= rcItem.Right)
                    {
                        return i;
                    }
                    if (pntAdjLocation.Y < rcItem.Top)
                    {
                        return i;
                    }
                }
            }
            return intItemCount;
        }

        /// <summary>
        /// Indexes past the end use the last token's line. With no tokens the result is line 0.
        /// </summary>
        protected int GetCaretLine(int intCaretIndex)
        {
            if (intCaretIndex >= Items.Count)
            {
                intCaretIndex = Items.Count - 1;
            }
            if (intCaretIndex >= 0)
            {
                ITokenItem objCurrentItem = Items[intCaretIndex];
                return GetLine(objCurrentItem);
            }
            return 0;
        }

        /// <summary>
        /// Sealed, so subclasses cannot replace the text-beam cursor as the default. A token can
        /// still change Cursor through its mouse-down arguments.
        /// </summary>
        protected sealed override Cursor DefaultCursor
        {
            get { return Cursors.IBeam; }
        }

        /// <summary>
        /// The base Items property is backed by this collection, which is why the cast in Items
        /// holds.
        /// </summary>
        protected override IList CreateItemsInstance()
        {
            return new TokenItemCollection(this);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new TokenItemCollection Items
        {
            get { return (TokenItemCollection)base.Items; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SelectedTokenItemCollection SelectedItems
        {
            // Created on first read through the virtual CreateSelectedItemsInstance, so a subclass
            // can supply its own selection collection.
            get
            {
                if (m_objSelectedItems == null)
                {
                    m_objSelectedItems = CreateSelectedItemsInstance();
                }
                return m_objSelectedItems;
            }
        }

        /// <summary>
        /// Returns the smallest and largest indexes in Items of the selected tokens; selected
        /// tokens no longer in Items are ignored. Returns null for no selection or when no selected
        /// token was found in Items. The range can include unselected tokens in between.
        /// </summary>
        public Int32Interval GetSelectedRange()
        {
            if (SelectedItems.Count > 0)
            {
                // Start begins at Items.Count and End at 0, so any index found replaces them.
                // Example: selected tokens at indexes 4 and 1, in that order, give the interval
                // [1, 4].
                int intStart = Items.Count;
                int intEnd = 0;

                for (int i = 0; i < SelectedItems.Count; i++)
                {
                    ITokenItem objCurrentItem = SelectedItems[i];
                    int intCurrentIndex = Items.IndexOf(objCurrentItem);
                    if (intCurrentIndex >= 0)
                    {
                        if (intCurrentIndex < intStart)
                        {
                            intStart = intCurrentIndex;
                        }
                        if (intCurrentIndex > intEnd)
                        {
                            intEnd = intCurrentIndex;
                        }
                    }
                }
                if (intStart <= intEnd)
                {
                    return new Int32Interval(intStart, intEnd);
                }
            }
            return null;
        }

        /// <summary>
        /// Called once, from the SelectedItems getter.
        /// </summary>
        protected virtual SelectedTokenItemCollection CreateSelectedItemsInstance()
        {
            return new SelectedTokenItemCollection(this);
        }

        /// <summary>
        /// Loading state is dropped before a token leaves the list, so no refcount is left for a
        /// token that is gone. This is skipped during disposal.
        /// </summary>
        protected virtual void OnItemsChanging(ListBaseChangingEventArgs e)
        {
            if (e.ListChangedType == EListBaseChangedType.Remove
                && !e.IsDisposing)
            {
                ITokenItem objItem = (ITokenItem)e.Item;
                // The lock is re-entrant on the same thread, so the nested locks in IsLoadingToken
                // and StopTokenLoading are allowed, and holding it keeps the check and stop
                // atomic.
                lock (m_objLoadTokensLock)
                {
                    if (IsLoadingToken(objItem))
                    {
                        StopTokenLoading(objItem);
                    }
                }
            }
        }

        /// <summary>
        /// Insert and Move re-lay out. Remove does so only outside disposal, and then raises
        /// ItemRemoved. ItemAdded and ItemRemoved are raised after the list has already changed,
        /// and other change types are ignored here.
        /// </summary>
        protected virtual void OnItemsChanged(ListBaseChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                case EListBaseChangedType.Insert:
                    {
                        ITokenItem objNewItem = (ITokenItem)e.Item;
                        AdjustSize();
                        OnItemAdded(new TokenItemEventArgs(objNewItem));
                        break;
                    }
                case EListBaseChangedType.Remove:
                    {
                        if (!e.IsDisposing)
                        {
                            ITokenItem objItem = (ITokenItem)e.Item;
                            AdjustSize();
                            OnItemRemoved(new TokenItemEventArgs(objItem));
                        }
                        break;
                    }
                case EListBaseChangedType.Move:
                    {
                        AdjustSize();
                        break;
                    }
            }
        }

        /// <summary>
        /// Any selection puts the control in Select mode. Removing the last selected token, except
        /// during disposal, returns it to Caret mode.
        /// </summary>
        protected virtual void OnSelectedItemsChanged(ListBaseChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                case EListBaseChangedType.Insert:
                    {
                        EditMode = ETokenEditMode.Select;
                        Invalidate();
                        break;
                    }
                case EListBaseChangedType.Remove:
                    {
                        if (!e.IsDisposing)
                        {
                            if (SelectedItems.Count <= 0)
                            {
                                this.EditMode = ETokenEditMode.Caret;
                            }
                            Invalidate();
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// New fonts, brushes and a format are built for each paint. When the control is disabled,
        /// all three text brushes use GrayText. The hover font is regular, like the normal font.
        /// </summary>
        protected override IFlowItemPaintEventArgs CreatePaintEventArgs(PaintEventArgs e, IFlowItem objHoverItem)
        {
            var objNormalFont = CreateFont(FontStyle.Regular);
            var objBoldFont = CreateFont(FontStyle.Bold);
            var objHoverFont = CreateFont(FontStyle.Regular);
            var objForeBrush = new SolidBrush(Enabled ? ItemNormalStyle.Normal.ForeColor : SystemColors.GrayText);
            var objSelectedForeBrush = new SolidBrush(Enabled ? ItemSelectedStyle.Normal.ForeColor : SystemColors.GrayText);
            var objHoverForeBrush = new SolidBrush(Enabled ? ItemNormalStyle.Hover.ForeColor : SystemColors.GrayText);
            StringFormat objFormat = CreateFormat();

            return new TokenItemPaintEventArgs(
                this,
                e.Graphics,
                objNormalFont,
                objBoldFont,
                objHoverFont,
                objFormat,
                objForeBrush,
                objSelectedForeBrush,
                objHoverForeBrush,
                e.ClipRectangle,
                objHoverItem);
        }

        /// <summary>
        /// Uses the same three font styles and format as CreatePaintEventArgs, so text is measured
        /// with the fonts it is painted with.
        /// </summary>
        protected override IFlowItemMeasureEventArgs CreateMeasureArgs(Graphics objGraphics, IFlowItem objHoverItem)
        {
            Font objNormalFont = CreateFont(FontStyle.Regular);
            Font objBoldFont = CreateFont(FontStyle.Bold);
            Font objHoverFont = CreateFont(FontStyle.Regular);
            StringFormat objFormat = CreateFormat();

            return new TokenItemMeasureEventArgs(this, objGraphics, objNormalFont, objBoldFont, objHoverFont, objFormat, objHoverItem);
        }

        protected override FlowItemDescriptor CreateDescriptorInstance(IFlowItem objItem)
        {
            return new TokenItemDescriptor();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Any click first commits an in-progress edit so that hit-testing and caret indexes
            // work on the committed item list.
            EndEdit();

            // Shift extends a range from the current selection or caret, while Control (bNew
            // below) toggles single tokens.
            bool bShiftKey = (ModifierKeys & Keys.Shift) == Keys.Shift;
            // A token under the point goes to the first branch; empty space, where the result is
            // null, goes to the caret branch below.
            ITokenItem objHitTestResult = (ITokenItem)HitTest(e.Location);
            if (objHitTestResult != null)
            {
                bool bHit = false;

                // A token that implements IVisualItem gets the press first, in its own
                // coordinates. If it sets Handled, the selection and caret are left as they were.
                var objVisualItem = objHitTestResult as IVisualItem;
                if (objVisualItem != null)
                {
                    var pntItemLocation = ControlToItem(objHitTestResult, e.Location);
                    var objArgs = new VisualItemMouseEventArgs(e.Button, e.Clicks, e.Location, pntItemLocation, e.Delta, Cursor, false);
                    objVisualItem.OnMouseDown(objArgs);

                    // The token may ask for another cursor, which is applied to the control.
                    if (Cursor != objArgs.Cursor)
                    {
                        Cursor = objArgs.Cursor;
                    }
                    bHit = objArgs.Handled;
                }

                if (!bHit)
                {
                    // Mouse action
                    this.EditMode = ETokenEditMode.Select;
                    bool bNew = (ModifierKeys & Keys.Control) == Keys.Control;
                    int intCaretIndex = Items.IndexOf(objHitTestResult);

                    this.BeginUpdate();
                    try
                    {
                        if (bShiftKey)
                        {
                            // Edit mode: select

                            int intOldCaretIndex = this.CaretIndex;
                            Int32Interval objSel = SelectedItems.Count > 0
                                ? GetSelectedRange()
                                : new Int32Interval(intOldCaretIndex, intOldCaretIndex);

                            // Example with a selection of [2, 5]: a Shift-click on 3 re-adds 2..5
                            // and puts the caret at 4, a Shift-click on 7 adds 5..7 and puts the
                            // caret at 8, and a Shift-click on 0 adds 0..2 and puts the caret at
                            // 1.
                            if (objSel.IsBetween(intCaretIndex))
                            {
                                // Include element (only ctrl keyboard)
                                Select(objSel.Start, objSel.Finish);
                                this.CaretIndex = intCaretIndex + 1;
                            }
                            else if (intCaretIndex < objSel.Start)
                            {
                                // Include element (left part)
                                if (SelectedItems.Count == 0)
                                {
                                    // With no selection the range is the caret gap, which sits
                                    // after the item to its left; moving Start one back makes the
                                    // selection end on the token just before the caret. For
                                    // example, caret 3 and a click on item 1 selects items 1 to 2.
                                    objSel.Start--;
                                }
                                Select(intCaretIndex, objSel.Start);
                                this.CaretIndex = intCaretIndex + 1;
                            }
                            else if (intCaretIndex > objSel.Finish)
                            {
                                // Include element (right part)
                                Select(objSel.Finish, intCaretIndex);
                                this.CaretIndex = intCaretIndex + 1;
                            }
                        }
                        else
                        {
                            // Without Ctrl, a click replaces the whole selection with the clicked
                            // token.
                            if (!bNew)
                            {
                                SelectedItems.Clear();
                            }

                            // Normal mode: select
                            if (!SelectedItems.Contains(objHitTestResult))
                            {
                                //Include element
                                SelectedItems.Add(objHitTestResult);
                                this.CaretIndex = intCaretIndex + 1;
                            }
                            else
                            {
                                // Reached only with Ctrl held, because a plain click has just
                                // cleared the selection. A Ctrl-click on a selected token
                                // deselects it and leaves the caret where it was.
                                if (bNew)
                                {
                                    // Exclude element
                                    SelectedItems.Remove(objHitTestResult);
                                }
                            }
                        }
                    }
                    finally
                    {
                        this.EndUpdate();
                    }
                }
            }
            else
            {
                // Mouse action
                this.EditMode = ETokenEditMode.Caret;
                // Empty space moves the caret to the gap that GetCaretIndex picks for the point.
                int intCaretIndex = GetCaretIndex(e.Location);

                if (Items.Count > 0)
                {
                    if (bShiftKey)
                    {
                        Int32Interval objSel = SelectedItems.Count > 0
                            ? GetSelectedRange()
                            : new Int32Interval(CaretIndex, CaretIndex);

                        // Example with no selection and caret 2: a Shift-click on gap 5 selects
                        // tokens 2 to 4, a Shift-click on gap 0 selects tokens 0 to 1, and the
                        // caret then moves to the clicked gap.
                        if (objSel.IsBetween(intCaretIndex))
                        {
                            // Include element
                            Select(objSel.Start, objSel.Finish);
                        }
                        else if (intCaretIndex < objSel.Start)
                        {
                            // Include element (left part)
                            if (SelectedItems.Count == 0)
                            {
                                // Same caret-gap adjustment as in the token-hit branch: with no
                                // selection, Start is the caret index, and the item before the
                                // caret is the last one to include.
                                objSel.Start--;
                            }
                            Select(intCaretIndex, objSel.Start);
                        }
                        else if (intCaretIndex > objSel.Finish)
                        {
                            // Include element (right part)
                            Select(objSel.Finish, intCaretIndex - 1);
                        }
                    }
                    else
                    {
                        // A plain click on empty space drops the selection. With no tokens the
                        // selection is left alone and only the caret is set.
                        UnselectAll();
                    }
                }
                this.CaretIndex = intCaretIndex;
            }

            base.OnMouseDown(e);
        }

        /// <summary>
        /// Adds every token from start to finish inclusive to the selection, skipping ones already
        /// in it. The indexes must be valid positions in Items; when start &gt; finish nothing is
        /// added.
        /// </summary>
        public void Select(int intStartIndex, int intFinishIndex)
        {
            this.BeginUpdate();
            try
            {
                for (int i = intStartIndex; i <= intFinishIndex; i++)
                {
                    ITokenItem objItem = Items[i];
                    if (!SelectedItems.Contains(objItem))
                    {
                        // Each add raises the selection's Insert notification, which switches
                        // EditMode to Select and repaints.
                        SelectedItems.Add(objItem);
                    }
                }
            }
            finally
            {
                this.EndUpdate();
            }
        }

        public void SelectAll()
        {
            // With no tokens nothing happens, and the mode stays as it was.
            if (this.Items.Count > 0)
            {
                this.EditMode = ETokenEditMode.Select;
                int intCaretIndex = this.CaretIndex;

                // The caret ends just after the last token that was newly selected. If everything
                // was already selected, it stays where it was.
                foreach (ITokenItem objItem in Items)
                {
                    if (!this.SelectedItems.Contains(objItem))
                    {
                        intCaretIndex = Items.IndexOf(objItem) + 1;
                        this.SelectedItems.Add(objItem);
                    }
                }
                this.CaretIndex = intCaretIndex;
            }
        }

        /// <summary>
        /// Update is suspended so that clearing a selection of many tokens repaints once. With
        /// nothing selected, nothing is done.
        /// </summary>
        public void UnselectAll()
        {
            if (this.SelectedItems.Count > 0)
            {
                this.BeginUpdate();
                try
                {
                    this.SelectedItems.Clear();
                }
                finally
                {
                    this.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Claims navigation, deletion and Ctrl+A, C, V and X, so these keys reach OnKeyDown and
        /// are not used by dialog key processing.
        /// </summary>
        protected override bool IsInputKey(Keys intKeyData)
        {
            switch (intKeyData)
            {
                case Keys.Back:
                case Keys.End:
                case Keys.Home:
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                case Keys.Delete:
                case Keys.A | Keys.Control:
                case Keys.C | Keys.Control:
                case Keys.V | Keys.Control:
                case Keys.X | Keys.Control:
                    return true;
                default:
                    return base.IsInputKey(intKeyData);
            }
        }

        /// <summary>
        /// Matches on KeyData, which includes modifiers, so keys such as Shift+Left or Ctrl+Right
        /// reach no case and are left to the base handler.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            Keys intKeyData = e.KeyData;
            switch (intKeyData)
            {
                // Left clears the selection only when the caret actually moves. At index 0 nothing
                // changes, and any selection stays.
                case Keys.Left:
                    {
                        if (this.CaretIndex > 0)
                        {
                            CaretIndex--;
                            SelectedItems.Clear();

                            e.Handled = true;
                            e.SuppressKeyPress = true;
                        }
                    }
                    break;

                case Keys.Right:
                    {
                        // Right with a selection only clears it, and the caret stays put. Without
                        // a selection the caret moves one gap to the right.
                        if (SelectedItems.Count > 0)
                        {
                            this.SelectedItems.Clear();
                            e.Handled = true;
                            e.SuppressKeyPress = true;
                        }
                        else if (this.CaretIndex < this.Items.Count)
                        {
                            CaretIndex++;

                            e.Handled = true;
                            e.SuppressKeyPress = true;
                        }
                    }
                    break;

                // Example: a caret at Y 40 on the second line, with LineHeight 24 and Space 5,
                // probes Y 11, and GetCaretIndex picks the gap on the line above near the same X.
                // On the first line nothing happens and the key is not marked handled.
                case Keys.Up:
                    {
                        // Caret position
                        int intCaretIndex = this.CaretIndex;
                        int intCaretLine = GetCaretLine(intCaretIndex);
                        if (intCaretLine > 0)
                        {
                            // Caret location (on screen)
                            PointF pntLocation = GetCaretLocation(intCaretIndex, ContentAlignment.TopLeft);
                            // Find caret index in prev line
                            pntLocation.Y -= LineHeight + Space;
                            this.CaretIndex = GetCaretIndex(pntLocation);

                            e.Handled = true;
                            e.SuppressKeyPress = true;
                        }
                    }
                    break;

                case Keys.Down:
                    {
                        int intCaretIndex = this.CaretIndex;
                        int intCaretLine = GetCaretLine(intCaretIndex);
                        // Lines is the number of lines from the base layout, so the last line
                        // index is Lines - 1. The probe starts from the bottom-left of the current
                        // token.
                        if (intCaretLine < Lines - 1)
                        {
                            // Caret location
                            PointF pntLocation = GetCaretLocation(intCaretIndex, ContentAlignment.BottomLeft);
                            // Find caret index in next line
                            pntLocation.Y += LineHeight + Space;
                            this.CaretIndex = GetCaretIndex(pntLocation);
                            e.Handled = true;
                            e.SuppressKeyPress = true;
                        }
                    }
                    break;

                case Keys.Control | Keys.A:
                    {
                        SelectAll();

                        e.Handled = true;
                        e.SuppressKeyPress = true;
                    }
                    break;

                case Keys.Control | Keys.C:
                    {
                        // Each clipboard shortcut is marked handled only when the matching Can
                        // property allows the operation. Otherwise the key goes on to the base
                        // handler.
                        if (CanCopy)
                        {
                            Copy();
                            e.Handled = true;
                            e.SuppressKeyPress = true;
                        }
                    }
                    break;

                case Keys.Control | Keys.X:
                    {
                        if (CanCut)
                        {
                            Cut();
                            e.Handled = true;
                            e.SuppressKeyPress = true;
                        }
                    }
                    break;

                case Keys.Control | Keys.V:
                    {
                        if (CanPaste)
                        {
                            Paste();
                            e.Handled = true;
                            e.SuppressKeyPress = true;
                        }
                    }
                    break;

                // Home and End jump to the first and last gap. They do not change the selection.
                case Keys.Home:
                    {
                        this.CaretIndex = 0;
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                        break;
                    }
                case Keys.End:
                    {
                        this.CaretIndex = this.Items.Count;
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                        break;
                    }
                case Keys.Back:
                    {
                        // In Select mode this removes the whole selection. In Caret mode it
                        // removes the token left of the caret and moves the caret back into its
                        // gap.
                        if (EditMode == ETokenEditMode.Select)
                        {
                            RemoveSelectedItems();
                            e.Handled = true;
                            e.SuppressKeyPress = true;
                        }
                        else if (EditMode == ETokenEditMode.Caret)
                        {
                            int intCaretIndex = CaretIndex;
                            if (intCaretIndex > 0)
                            {
                                intCaretIndex--;
                                // RemoveAt also drops the token from the selection. Example: caret
                                // 3 removes token 2 and leaves the caret at 2.
                                if (RemoveAt(intCaretIndex))
                                {
                                    CaretIndex = intCaretIndex;
                                    e.Handled = true;
                                    e.SuppressKeyPress = true;
                                }
                            }
                        }
                        break;
                    }
                // Delete in Caret mode removes the token right of the caret, so the caret index is
                // already correct afterwards.
                case Keys.Delete:
                    {
                        if (EditMode == ETokenEditMode.Select)
                        {
                            RemoveSelectedItems();
                            e.Handled = true;
                            e.SuppressKeyPress = true;
                        }
                        else if (EditMode == ETokenEditMode.Caret)
                        {
                            int intCaretIndex = CaretIndex;
                            if (intCaretIndex < Items.Count)
                            {
                                if (RemoveAt(intCaretIndex))
                                {
                                    e.Handled = true;
                                    e.SuppressKeyPress = true;
                                }
                            }
                        }
                        break;
                    }
            }

            // The base handler runs for every key, whether or not it was handled above, so KeyDown
            // subscribers always see it.
            base.OnKeyDown(e);
        }

        protected override bool IsInputChar(char charCode)
        {
            // Letters and digits are routed to OnKeyPress so that typing starts a new token.
            if (AllowNew && char.IsLetterOrDigit(charCode))
            {
                // Start edit mode
                return true;
            }

            return base.IsInputChar(charCode);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            char charCode = e.KeyChar;
            // When a new item is already being edited, the key press goes on to base handling.
            if (AllowNew && char.IsLetterOrDigit(charCode))
            {
                // Start edit mode
                if (EnterNewItemMode(charCode.ToString()))
                {
                    e.Handled = true;
                    return;
                }
            }
            base.OnKeyPress(e);
        }

        public void RemoveSelectedItems()
        {
            int intCaretIndex = this.CaretIndex;

            if (SelectedItems.Count > 0)
            {
                // Layout adjustment is suspended so that removing several tokens re-lays out once,
                // when ResumeAdjustSize runs.
                SuspendAdjustSize();
                try
                {
                    // Iterating backwards lets RemoveAt(i) remove from the selection without
                    // shifting the indexes still to come. The caret ends at the index the last
                    // processed token had, which is the first selected one in selection order.
                    for (int i = SelectedItems.Count - 1; i >= 0; i--)
                    {
                        ITokenItem objSelectedItem = SelectedItems[i];
                        // Read before the token is removed. A selected token that is no longer in
                        // Items yields -1, which the caret setter clamps to 0.
                        intCaretIndex = Items.IndexOf(objSelectedItem);
                        Items.Remove(objSelectedItem);
                        // Removing from the selection raises its Remove notification, so the mode
                        // returns to Caret when the last selected token goes.
                        SelectedItems.RemoveAt(i);
                    }
                }
                finally
                {
                    ResumeAdjustSize();
                }
            }
            // When nothing was selected the caret is reassigned its own value, which is a no-op.
            CaretIndex = intCaretIndex;
        }

        /// <summary>
        /// Returns false for an out-of-range index and changes nothing. The token leaves the
        /// selection before it leaves Items, so the selection never holds a token that is already
        /// gone.
        /// </summary>
        protected bool RemoveAt(int intIndex)
        {
            if (intIndex >= 0 && intIndex < Items.Count)
            {
                ITokenItem objItem = Items[intIndex];

                if (SelectedItems.Contains(objItem))
                {
                    SelectedItems.Remove(objItem);
                }

                Items.RemoveAt(intIndex);
                return true;
            }
            return false;
        }

        protected override void OnGotFocus(EventArgs e)
        {
            // The caret height is the line height minus vertical padding. For example, LineHeight
            // 24 with Padding 2/2 gives 20.
            CaretUtility.CreateCaret(this, CARET_WIDTH, (int)LineHeight - (Padding.Top - 0) - (Padding.Bottom - 0));
            MoveCaret();
            AdjustCaretVisibility();
            // Repaints because the cue text depends on Focused; it is hidden while the control has
            // focus.
            Invalidate();
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            CaretVisible = false;
            CaretUtility.DestroyCaret(this);
            // The caret is destroyed here and created again on every OnGotFocus. The repaint lets
            // the cue text appear on an empty control.
            Invalidate();
            base.OnLostFocus(e);
        }

        /// <summary>
        /// Losing focus or validating commits any edit without trying to refocus the control.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            EndEditInternal(true, false);
            base.OnLeave(e);
        }

        protected override void OnValidating(CancelEventArgs e)
        {
            EndEditInternal(true, false);
            base.OnValidating(e);
        }

        /// <summary>
        /// The caret and edit box follow the token layout after each arrangement.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            MoveCaret();
            MoveEditBox();
            base.OnLayout(e);
        }

        #endregion

        #region IAutoCompleteTextBoxProvider Members

        /// <summary>
        /// Each call returns a new wrapper subscribed to the edit box. The caller owns it, and only
        /// disposing it removes those subscriptions.
        /// </summary>
        IAutoCompleteTextBox IAutoCompleteTextBoxProvider.CreateAutoCompleteTextBox()
        {
            return new TokenAutoCompleteTextBoxWrapper(this);
        }
        #endregion

        #region Clipboard commands

        /// <summary>
        /// While editing, copying needs text selected in the edit box. Otherwise it needs at least
        /// one selected token.
        /// </summary>
        public virtual bool CanCopy
        {
            get
            {
                if (Enabled)
                {
                    if (this.IsCurrentlyEditing)
                    {
                        return EditBox.SelectionLength > 0;
                    }
                    return SelectedItems.Count > 0;
                }
                return false;
            }
        }

        /// <summary>
        /// bShouldCopy is not read. Token copying depends on CopyToClipboard, which returns false
        /// here, so nothing is placed on the clipboard unless a subclass overrides it.
        /// </summary>
        public virtual void Copy(bool bShouldCopy = false)
        {
            if (Enabled)
            {
                if (this.IsCurrentlyEditing)
                {
                    EditBox.Copy();
                    return;
                }

                if (SelectedItems.Count > 0)
                {
                    using (var objDataObject = new CustomDataObject())
                    {
                        CustomDataObjectUtility.SetOwnerControl(objDataObject, this);
                        if (CopyToClipboard(objDataObject))
                        {
                            ClipboardUtility.SetDataObject(objDataObject, true, 10, 100);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copia los objetos de texto
        /// </summary>
        /// <param name="objDataObject">El tipo de dato.</param>
        /// <returns> <c>true</c> si se copio el texto seleccionado, sino <c>false</c></returns>
        public bool CopyText(ICustomDataObject objDataObject)
        {
            if (this.SelectedItems.Count > 0)
            {
                var strbText = new System.Text.StringBuilder();

                // The foreach casts every selected token to TokenItem, so a selection holding
                // another ITokenItem implementation throws InvalidCastException. Tokens in an
                // error state or still loading are skipped. Example: tokens "a", "b" (loading) and
                // "c" give "a; c".
                foreach (TokenItem objToken in this.SelectedItems)
                {
                    if (objToken.ErrorState == ETokenItemErrorState.None && !objToken.IsLoading)
                    {
                        string strText = objToken.Text;
                        if (!string.IsNullOrEmpty(strText))
                        {
                            if (strbText.Length > 0)
                            {
                                strbText.Append("; ");
                            }
                            strbText.Append(strText);
                        }
                    }
                }

                if (strbText.Length > 0)
                {
                    // The joined text is offered for both clipboard and drag-and-drop use.
                    CustomDataObjectUtility.SetText(objDataObject, strbText.ToString(), ECustomDataObjectScope.Clipboard | ECustomDataObjectScope.DragDrop);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Copia las etiquetas al portapapeles.
        /// </summary>
        /// <param name="objDataObject">El tipo de dato.</param>
        /// <returns> <c>true</c> si se copio el texto seleccionado, sino <c>false</c></returns>
        protected virtual bool CopyToClipboard(ICustomDataObject objDataObject)
        {
            return false;
        }

        bool IUiOperationControl.CanCopySpecial
        {
            get { return false; }
        }

        /// <summary>
        /// Always throws. CanCopySpecial reports false for this control.
        /// </summary>
        void IUiOperationControl.CopySpecial()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Cutting follows the same conditions as copying.
        /// </summary>
        public virtual bool CanCut
        {
            get { return CanCopy; }
        }

        /// <summary>
        /// Tokens are removed only after CopyToClipboard succeeds, so a failed copy keeps them.
        /// </summary>
        public virtual void Cut()
        {
            if (Enabled)
            {
                if (this.IsCurrentlyEditing)
                {
                    EditBox.Cut();
                    return;
                }

                if (SelectedItems.Count > 0)
                {
                    using (var objDataObject = new CustomDataObject())
                    {
                        CustomDataObjectUtility.SetOwnerControl(objDataObject, this);
                        if (CopyToClipboard(objDataObject))
                        {
                            ClipboardUtility.SetDataObject(objDataObject, true, 10, 100);
                            RemoveSelectedItems();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the clipboard data object only long enough for the check and disposes it
        /// afterwards.
        /// </summary>
        public virtual bool CanPaste
        {
            get
            {
                if (Enabled)
                {
                    ICustomDataObject objDataObject;
                    if (ClipboardUtility.TryGetDataObject(out objDataObject))
                    {
                        using (objDataObject)
                        {
                            if (CanPasteClipboardData(objDataObject))
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// While editing, any text format is accepted for the edit box. Otherwise pasting is only
        /// possible in Caret mode, as a new token.
        /// </summary>
        protected virtual bool CanPasteClipboardData(ICustomDataObject objDataObject)
        {
            if (this.IsCurrentlyEditing)
            {
                return CustomDataObjectUtility.GetDataPresent(objDataObject, DataObjectFormat.Text);
            }
            return this.EditMode == ETokenEditMode.Caret && CustomDataObjectUtility.ContainsText(objDataObject);
        }

        /// <summary>
        /// Outside edit mode, only Caret mode can paste, and the pasted text becomes a new token.
        /// In Select mode Paste does nothing, and CanPaste also reports false.
        /// </summary>
        public virtual void Paste()
        {
            if (Enabled)
            {
                if (this.IsCurrentlyEditing)
                {
                    EditBox.Paste();
                    return;
                }

                ICustomDataObject objDataObject;
                if (this.EditMode == ETokenEditMode.Caret && ClipboardUtility.TryGetDataObject(out objDataObject))
                {
                    using (objDataObject)
                    {
                        PasteFromClipboard(objDataObject);
                    }
                }
            }
        }

        /// <summary>
        /// Non-empty text starts a new token with that text. Empty text still returns true and adds
        /// nothing.
        /// </summary>
        protected virtual bool PasteFromClipboard(ICustomDataObject objDataObject)
        {
            string strText;
            if (CustomDataObjectUtility.TryGetText(objDataObject, out strText))
            {
                if (!string.IsNullOrEmpty(strText))
                {
                    // The whole clipboard text becomes one new token in edit mode. Commas and
                    // semicolons in it are not split, because only typed characters end a token.
                    EnterNewItemMode(strText);
                }
                return true;
            }
            return false;
        }

        public virtual bool CanPasteSpecial
        {
            get { return false; }
        }

        public virtual void PasteSpecial()
        {
        }

        /// <summary>
        /// Caret mode never allows deletion through IUiOperationControl. This differs from the
        /// Delete key, which in Caret mode removes the token right of the caret.
        /// </summary>
        private bool CanDeleteInternal
        {
            get
            {
                if (Enabled)
                {
                    if (this.IsCurrentlyEditing)
                    {
                        return EditBox.SelectionLength > 0;
                    }

                    if (this.EditMode == ETokenEditMode.Select)
                    {
                        return SelectedItems.Count > 0;
                    }
                }
                return false;
            }
        }

        bool IUiOperationControl.CanDelete
        {
            get { return CanDeleteInternal; }
        }

        /// <summary>
        /// Throws when not editing and not in Select mode. Callers are expected to check CanDelete
        /// first.
        /// </summary>
        void IUiOperationControl.Delete()
        {
            if (Enabled)
            {
                if (this.IsCurrentlyEditing)
                {
                    EditBox.SelectedText = string.Empty;
                    return;
                }

                if (this.EditMode == ETokenEditMode.Select)
                {
                    RemoveSelectedItems();
                    return;
                }

                throw new PlatformNotSupportedException();
            }
        }

        /// <summary>
        /// The options are ignored, and the answer matches CanDelete.
        /// </summary>
        bool IUiOperationControl.CanDeleteSpecial(ECanDeleteSpecialOptions intOptions)
        {
            return CanDeleteInternal;
        }

        #region In use

        /// <summary>
        /// Reports nothing in use. GetInUse always throws, so callers must check IsInUse first.
        /// </summary>
        bool IUiOperationControl.IsInUse
        {
            get { return false; }
        }

        IEnumerable<IUIObjectInUse> IUiOperationControl.GetInUse()
        {
            throw new PlatformNotSupportedException();
        }
        #endregion

        #endregion

        #region IsDisposed

        /// <summary>
        /// The edit box is removed from Controls before it is disposed. Styles, selection and
        /// renderer are disposed here; the transaction stack and any pending new-item transaction
        /// are disposed without being committed.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    // Dispose managed objects
                    if (m_objEditBox != null)
                    {
                        Controls.Remove(m_objEditBox);
                        m_objEditBox.Dispose();
                        m_objEditBox = null;
                    }

                    if (m_objTransactions != null)
                    {
                        m_objTransactions.Dispose();
                        m_objTransactions = null;
                    }

                    if (m_objNewItemTransaction != null)
                    {
                        m_objNewItemTransaction.Dispose();
                        m_objNewItemTransaction = null;
                    }

                    /* Styles */
                    if (m_objItemNormalStyle != null)
                    {
                        m_objItemNormalStyle.Dispose();
                        m_objItemNormalStyle = null;
                    }
                    if (m_objItemSelectedStyle != null)
                    {
                        m_objItemSelectedStyle.Dispose();
                        m_objItemSelectedStyle = null;
                    }
                    if (m_objItemErrorNormalStyle != null)
                    {
                        m_objItemErrorNormalStyle.Dispose();
                        m_objItemErrorNormalStyle = null;
                    }
                    if (m_objItemErrorSelectedStyle != null)
                    {
                        m_objItemErrorSelectedStyle.Dispose();
                        m_objItemErrorSelectedStyle = null;
                    }
                    if (m_objItemLoadingNormalStyle != null)
                    {
                        m_objItemLoadingNormalStyle.Dispose();
                        m_objItemLoadingNormalStyle = null;
                    }
                    if (m_objItemLoadingSelectedStyle != null)
                    {
                        m_objItemLoadingSelectedStyle.Dispose();
                        m_objItemLoadingSelectedStyle = null;
                    }
                    if (m_objItemDisabledStyle != null)
                    {
                        m_objItemDisabledStyle.Dispose();
                        m_objItemDisabledStyle = null;
                    }
                    if (m_objSelectedItems != null)
                    {
                        m_objSelectedItems.Dispose();
                        m_objSelectedItems = null;
                    }
                    if (m_objProgressRenderer != null)
                    {
                        m_objProgressRenderer.Dispose();
                        m_objProgressRenderer = null;
                    }

                    // The loading map is dropped without further stops, since the renderer has
                    // already been disposed above.
                    m_objFocusItem = null;
                    m_strCueText = null;
                    m_objLoadTokens = null;

                    // Events
                    AllowNewChanged = null;
                    EditModeChanging = null;
                    EditModeChanged = null;
                    AllowInplaceEditingChanged = null;
                    CueTextChanged = null;
                    ItemEndEdit = null;
                    ItemAddNew = null;
                    ItemAdded = null;
                    ItemRemoved = null;
                }
            }
            base.Dispose(bIsDisposing);
        }

        #endregion
    }
}
