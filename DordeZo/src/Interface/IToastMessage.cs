/*
 * Platform contract for showing a toast message, with its duration passed as a string.
 */
namespace DordeZo.Interface
{
    public interface IToastMessage
    {
        void displayToastMessage(string message, string duration);
    }
}
