using System;
using System.Reflection;
using UnityEngine;

namespace BelvaNo.Player
{
	/// <summary>
	/// Calls one method, by name and with one argument, on every component of a root transform
	/// and its descendants (inactive ones too), whatever the method's access level.
	/// </summary>
	public class HierarchyConfigurator
	{
		string methodName;
		object argument;
		Transform root;

		public HierarchyConfigurator(string methodName, object argument, Transform root)
		{
			this.methodName = methodName;
			this.argument = argument;
			this.root = root;
		}

		/// <summary>
		/// Calls the method on each component of the hierarchy that declares it.
		/// </summary>
		public void ConfigureHierarchy()
		{
			foreach (Component component in root.GetComponentsInChildren<Component>(true))
			{
				MethodInfo method = FindMethod(component.GetType());
				if (method != null)
				{
					method.Invoke(component, new object[] { argument });
				}
			}
		}

		/// <summary>
		/// The instance method of that name taking one parameter that accepts the argument, searched up the class chain.
		/// </summary>
		MethodInfo FindMethod(Type type)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (; type != null; type = type.BaseType)
			{
				foreach (MethodInfo method in type.GetMethods(flags))
				{
					if (method.Name != methodName)
					{
						continue;
					}
					ParameterInfo[] parameters = method.GetParameters();
					if (parameters.Length == 1 && (argument == null ? !parameters[0].ParameterType.IsValueType : parameters[0].ParameterType.IsInstanceOfType(argument)))
					{
						return method;
					}
				}
			}
			return null;
		}
	}
}
