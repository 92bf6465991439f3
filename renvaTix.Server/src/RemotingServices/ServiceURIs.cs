/*
 * Holds the object factory service's name as a string constant.
 */
namespace renvaTix.Server.RemotingServices
{
    public struct ServiceURIs
    {
        public const string ObjectFactory = "ObjectFactory";
    }
}
