/// <summary>
/// Declares no fields or methods, so an instance carries no data or behaviour.
/// </summary>
public class DataStore
{
}
