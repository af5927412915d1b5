/// <summary>
/// Serializable box for a value plus an IsEmpty flag. A new holder starts empty, with Value at
/// default(T).
/// </summary>
[System.Serializable]
public class GenericHolder<T> 
{
    public T Value;
    public bool IsEmpty;

    public GenericHolder()
    {
        Empty();
    }

    public void SetValue(T value)
    {
        Value = value;
        IsEmpty = false;
    }

    public void Empty()
    {
        IsEmpty = true;
        Value = default(T);
    }
}
