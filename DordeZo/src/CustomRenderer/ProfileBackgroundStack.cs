/*
 * Declares one empty class and a StackLayout subclass that adds no members of its own.
 */
using Xamarin.Forms;
using DordeZo.Interface;


namespace DordeZo.CustomRenderer
{
    class CustomerRenderer
    {
        
    }

    public class ProfileBackgroundStack : StackLayout
    {
        
    }
}
