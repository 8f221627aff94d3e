/// <summary>
/// The service that answered an action; APIManager hands it to the OnAPIActionComplete and
/// OnAPIActionFail listeners.
/// </summary>
public interface IAPIProxy
{
}
