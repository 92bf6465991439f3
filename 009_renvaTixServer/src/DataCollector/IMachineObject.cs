namespace renvaTix.Server.DataCollector
{
    // ************************************************
    //  MachineObject (the browse dialog filters machines on IsWorkstation).
    // ************************************************
    public interface IMachineObject : IBaseObject, IBaseContainer
    {
        bool IsWorkstation
        {
            get;
        }
    }
}
