// Stand-in for the EventTrigger type of the Blend SDK's WPF interactivity library
// (System.Windows.Interactivity), which no package registry serves here. The IDE package names the
// type only in a property that exists to make the runtime load that library early; nothing else
// uses it, so the stand-in declares the type and nothing more.
namespace System.Windows.Interactivity
{
    public class EventTrigger
    {
    }
}
