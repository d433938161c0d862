namespace ShapeReadWrite
{
    /// <summary>
    /// Base of every shape that a document holds, so one Shapes list can hold any kind.
    /// </summary>
    public abstract class IOShapeBase
    {
    }
}
