/// <summary>
/// Declares the callback type that receives a server response as text.
/// </summary>
public class DelegateManager
{
    public delegate void ResponseDelegate(string response);
}
