/*
 * Declares a callback type that receives a collection of ElementInUse items.
 */
using System.Collections.ObjectModel;


namespace BrimerelFisher.CommonCore.ElementFormsControls.Forms
{
    public delegate void AddToList(Collection<ElementInUse> data);
}
