/// <summary>
/// Implemented by objects that can be picked up through PickObject.
/// </summary>
public interface Ipickable
{
    void PickObject();
}
