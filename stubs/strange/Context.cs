// Stand-in for the IoC framework that the game is built on: a context that binds types to
// singletons or values and views to mediators, property injection through [Inject], and the view
// and mediator behaviours.
using System;
using System.Collections.Generic;
using System.Reflection;
using strange.extensions.injector.impl;
using strange.extensions.mediation.impl;
using strange.framework.api;
using UnityEngine;

/// <summary>
/// Marks a property that the context fills.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class Inject : Attribute { }

namespace strange.framework.api
{
	public class Binding
	{
		internal Type type;
		internal object value;

		public Binding ToSingleton() { return this; }

		public Binding ToValue(object value)
		{
			this.value = value;
			return this;
		}

		public Binding To<T>()
		{
			type = typeof(T);
			return this;
		}
	}
}

namespace strange.extensions.injector.impl
{
	public class InjectionBinder
	{
		private Dictionary<Type, Binding> bindings = new Dictionary<Type, Binding>();
		private HashSet<object> injected = new HashSet<object>();

		public Binding Bind<T>()
		{
			return bindings[typeof(T)] = new Binding { type = typeof(T) };
		}

		public T GetInstance<T>()
		{
			return (T)GetInstance(typeof(T));
		}

		/// <summary>
		/// A singleton is made on first use; a value or singleton gets its own properties filled
		/// once.
		/// </summary>
		public object GetInstance(Type type)
		{
			if (!bindings.TryGetValue(type, out var binding))
			{
				throw new InvalidOperationException("No binding for " + type.Name);
			}
			binding.value ??= Activator.CreateInstance(binding.type);
			if (injected.Add(binding.value)) Inject(binding.value);
			return binding.value;
		}

		/// <summary>
		/// Fills target's [Inject] properties; one of the view's type gets the view.
		/// </summary>
		public void Inject(object target, object view = null)
		{
			foreach (var property in target.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (property.GetCustomAttribute<Inject>() == null) continue;
				bool isView = view != null && property.PropertyType.IsInstanceOfType(view);
				property.SetValue(target, isView ? view : GetInstance(property.PropertyType));
			}
		}
	}
}

namespace strange.extensions.mediation.impl
{
	public class MediationBinder
	{
		private Dictionary<Type, Binding> bindings = new Dictionary<Type, Binding>();

		public Binding Bind<TView>()
		{
			return bindings[typeof(TView)] = new Binding();
		}

		internal Mediator Mediate(View view, InjectionBinder injectionBinder)
		{
			if (!bindings.TryGetValue(view.GetType(), out var binding)) return null;
			var mediator = (Mediator)view.gameObject.AddComponent(binding.type);
			injectionBinder.Inject(mediator, view);
			mediator.OnRegister();
			return mediator;
		}
	}

	/// <summary>
	/// Registers with the running context when it awakes, which gives it its mediator.
	/// </summary>
	public class View : MonoBehaviour
	{
		private Mediator mediator;

		void Awake()
		{
			var context = strange.extensions.context.impl.Context.current;
			if (context != null) mediator = context.mediationBinder.Mediate(this, context.injectionBinder);
		}

		void OnDestroy()
		{
			mediator?.OnRemove();
		}
	}

	public class Mediator : MonoBehaviour
	{
		public virtual void OnRegister() { }

		public virtual void OnRemove() { }
	}
}

namespace strange.extensions.context.impl
{
	/// <summary>
	/// Binds in its constructor; the views that awake after it get their mediators.
	/// </summary>
	public abstract class Context
	{
		public static Context current;

		public InjectionBinder injectionBinder = new InjectionBinder();
		public MediationBinder mediationBinder = new MediationBinder();
		public ContextView contextView;

		protected Context(ContextView view)
		{
			current = this;
			contextView = view;
			MapBindings();
		}

		protected abstract void MapBindings();

		public abstract void Launch();
	}

	/// <summary>
	/// The scene's root: its subclass makes the context on Awake, and Start launches it.
	/// </summary>
	public class ContextView : MonoBehaviour
	{
		public Context context;

		void Start()
		{
			context.Launch();
		}
	}
}
