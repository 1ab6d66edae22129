// Stand-in for Unity IAP's extension interfaces (UnityEngine.Purchasing.Extension): module and store-configuration markers.
namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule
    {
    }

    public interface IStoreConfiguration
    {
    }
}
