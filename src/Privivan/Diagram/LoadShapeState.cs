/*
 * Pairs a shape with optional caller data; both values are set only by the constructors and are
 * read-only afterward.
 */
using Privivan.Diagram.Shapes;


namespace Privivan.Diagram
{
public class LoadShapeState
{

public LoadShapeState( IShape objShape, object objCustomData  ) 
{ 
  Shape = objShape;
  CustomData = objCustomData;
}



/// <summary>
/// Leaves CustomData null.
/// </summary>
public LoadShapeState( IShape objShape ) : this( objShape, null ) { }


public IShape Shape { 
  get; 
  private set; 
}


public object CustomData { 
  get; 
  private set; 
}

}
}
