namespace Privivan.Text.Expression
{
    /// <summary>
    /// A named value that an expression reads as <c>@Name</c>.
    /// </summary>
    public class ExpressionParameter
    {
        public ExpressionParameter(string strName, object objValue)
        {
            Name = strName;
            Value = objValue;
        }

        public string Name
        {
            get;
            private set;
        }

        public object Value
        {
            get;
            private set;
        }
    }
}
