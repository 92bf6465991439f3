namespace renvaTix.Server.DataCollector
{
    // ************************************************
    //  Base of the container interfaces: an object that implements I<X>Container
    //  collects children of type I<X> (see BaseObject.GetContainedTypesFor).
    // ************************************************
    public interface IBaseContainer
    {
    }
}
