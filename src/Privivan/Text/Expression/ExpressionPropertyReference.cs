namespace Privivan.Text.Expression
{
    /// <summary>
    /// A name that an expression reads as <c>$Name</c> and that stands for a property known by its
    /// id; the evaluator resolves the id to the property of the items.
    /// </summary>
    public class ExpressionPropertyReference
    {
        public ExpressionPropertyReference(string strName, object objId)
        {
            Name = strName;
            Id = objId;
        }

        public string Name
        {
            get;
            private set;
        }

        public object Id
        {
            get;
            private set;
        }
    }
}
