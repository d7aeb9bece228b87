/// <summary>
/// Serializable pair of floats holding a minimum and a maximum.
/// </summary>
[System.Serializable]
public class floatRange
{
    public float min;
    public float max;

}
