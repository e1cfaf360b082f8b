/*
 * Platform contract that reports device width, height and a version string.
 */
using Xamarin.Forms;

namespace DordeZo.Interface
{
    public interface IDeviceInfo
    {
        double getwidth();
        double getheight();

        string getVersion();
    }
}
