/*
 * Autofac-based builder that registers modules, then builds a root that resolves services.
 */
using Autofac;

namespace Obbevo.Infrastructure;

public interface ICompositionRootBuilder
{
    ICompositionRootBuilder Register(Module module);
    ICompositionRoot Build();
}

public interface ICompositionRoot
{
    T Get<T>();
}
