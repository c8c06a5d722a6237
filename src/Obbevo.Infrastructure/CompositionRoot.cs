using Autofac;

namespace Obbevo.Infrastructure;

/// <summary>
/// Collects Autofac modules, then builds the container that answers Get.
/// </summary>
public class CompositionRoot : ICompositionRootBuilder, ICompositionRoot
{
    private readonly ContainerBuilder _builder = new();
    private IContainer? _container;

    public ICompositionRootBuilder Register(Module module)
    {
        _builder.RegisterModule(module);
        return this;
    }

    public ICompositionRoot Build()
    {
        _container = _builder.Build();
        return this;
    }

    public T Get<T>() => _container!.Resolve<T>();
}
