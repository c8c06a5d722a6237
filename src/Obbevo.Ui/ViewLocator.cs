/*
 * Turns a view model into its view by rewriting the type name, or returns an explanatory text
 * block when no such type exists.
 */
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Obbevo.Ui.ViewModels;


namespace Obbevo.Ui;


public class ViewLocator : IDataTemplate, IViewLocator
{
    public Control Build(object data)
    {
        // Example: Foo.Design.DesignMainViewModel becomes Foo.Design.DesignMainView, then
        // Foo.MainView. Unqualified names resolve only in this assembly or core types.
        var name = data?.GetType().FullName?.Replace("ViewModel", "View").Replace("Design.Design", "") ?? "";
        var type = Type.GetType(name);

        if (type == null)
        {
            return new TextBlock { Text = $"View for {data?.GetType().Name} wasn't found (tried '{name}')" };
        }
        else
        {
            return (Control)Activator.CreateInstance(type)!;
        }
    }

    /// <summary>
    /// Only ViewModelBase instances are routed to Build.
    /// </summary>
    public bool Match(object data)
    {
        return data is ViewModelBase;
    }
}
