/*
 * Declares a single platform call, CloseApp, for platform code to implement.
 */
namespace DordeZo.Interface
{
    public interface IAndroidMethods
    {
        void CloseApp();
    }
}
