// Small working replacement for the Zenject DI library: only the members this library and its host call.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Zenject {
  public interface IInitializable {
    void Initialize();
  }

  public interface ITickable {
    void Tick();
  }

  [AttributeUsage(AttributeTargets.Field)]
  public class InjectAttribute : Attribute { }

  public class DiContainer {
    readonly Dictionary<Type, Func<object>> _bindings = new Dictionary<Type, Func<object>>();

    public Binder<T> Bind<T>() {
      return new Binder<T>(this, new[] { typeof(T) });
    }

    public Binder<T> BindInterfacesTo<T>() {
      return new Binder<T>(this, typeof(T).GetInterfaces());
    }

    public T Resolve<T>() {
      return (T)Resolve(typeof(T));
    }

    object Resolve(Type type) {
      if (!_bindings.TryGetValue(type, out var create)) {
        throw new InvalidOperationException("Unable to resolve " + type);
      }
      return create();
    }

    internal void Add(Type contract, Func<object> create) {
      // Rebinding a contract replaces the earlier binding here, while Zenject keeps both and
      // Resolve then throws for more than one match.
      _bindings[contract] = create;
    }

    /// <summary>
    /// Only a parameterless constructor runs and only [Inject] fields are filled, while Zenject
    /// also injects constructor parameters, properties and methods.
    /// </summary>
    internal object Instantiate(Type type) {
      var instance = Activator.CreateInstance(type);
      foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
        if (field.IsDefined(typeof(InjectAttribute))) {
          field.SetValue(instance, Resolve(field.FieldType));
        }
      }
      return instance;
    }
  }

  public class Binder<T> {
    readonly DiContainer _container;
    readonly Type[] _contracts;
    Func<object> _create;

    internal Binder(DiContainer container, Type[] contracts) {
      _container = container;
      _contracts = contracts;
      _create = () => container.Instantiate(typeof(T));
    }

    public Binder<T> FromInstance(T instance) {
      _create = () => instance;
      return this;
    }

    public void AsSingle() {
      var create = _create;
      object instance = null;
      foreach (var contract in _contracts) {
        _container.Add(contract, () => instance ?? (instance = create()));
      }
    }
  }

  public abstract class Installer<TParam1, TDerived> where TDerived : Installer<TParam1, TDerived> {
    protected DiContainer Container { get; private set; }

    public abstract void InstallBindings();

    public static void Install(DiContainer container, TParam1 param) {
      var installer = (TDerived)Activator.CreateInstance(typeof(TDerived), param);
      installer.Container = container;
      installer.InstallBindings();
    }
  }

  public abstract class ScriptableObjectInstaller : ScriptableObject {
    public DiContainer Container { get; set; }

    public abstract void InstallBindings();
  }
}
