using Xamarin.Forms;
using DordeZo.Interfaces;


namespace DordeZo.CustomRenderer
{
    class CustomerRenderer
    {
        
    }

    public class ProfileBackgroundStack : StackLayout
    {
        
    }
}
