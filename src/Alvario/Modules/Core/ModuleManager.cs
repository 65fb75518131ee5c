/*
 * Global registry holding at most one module per type key and driving the modules' lifecycle
 * callbacks. A module is either registered as given or created on demand: Unity components are
 * found in the scene or added to a root object named "MODULES". OnRegister runs when a module is
 * registered, OnFinishLoading calls OnGameInitialized on every module, and unregistering calls
 * Dispose before removing the module. The key is the generic type argument, so registering one
 * object as an interface and as its class gives two entries.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace Alvario.Modules.Core
{
  public static class ModuleManager
  {
    #region Static Vars
    /// <summary>
    /// Keyed by typeof(T) at the call site, not by the module's runtime type.
    /// </summary>
    private static readonly Dictionary<Type, IModule> Modules = new Dictionary<Type, IModule>();
    #endregion

    #region  Methods
    public static T RegisterModule<T>(T module) where T : IModule
    {
      try
      {
        // Add throws on an existing key; the exception is only logged, and the passed module is
        // still returned, unregistered and without OnRegister having run.
        Modules.Add(typeof(T), module);
        module.OnRegister();
      }
      catch (Exception ex)
      {
        Debug.LogWarning("Module cannot be registered! " + ex);
      }

      return module;
    }

    public static T RegisterModule<T>() where T : IModule
    {
      Type type = typeof(T);
      if(Modules.ContainsKey(type)){
        Debug.LogWarning("[Modules] - Module " + type.Name + " already registered!");
        return (T)Modules[type];
      }

      if (type.IsSubclassOf(typeof(MonoBehaviour)) == true)
      {
        // A component already in the scene is reused rather than adding a duplicate.
        UnityEngine.Object existingModule = GameObject.FindObjectOfType(type);
        if (existingModule != null)
        {
          T instance = ((MonoBehaviour)existingModule).GetComponent<T>();
          Modules.Add(typeof(T), instance);
          instance.OnRegister();
          return (T)instance;
        }

        Scene scene = SceneManager.GetActiveScene();
        // When the active scene is loaded, only its root objects are searched; otherwise
        // GameObject.Find looks through all active objects.
        GameObject o = scene.isLoaded ? scene.GetRootGameObjects().FirstOrDefault(g => g.name == "MODULES") : GameObject.Find("MODULES");
        if (o == null)
        {
          o = new GameObject("MODULES");
        }

        GameObject modulesContainer = o;
        IModule module = (IModule) modulesContainer.AddComponent(type);
        Modules.Add(typeof(T), module);
        module.OnRegister();
        return (T)module;
      }
      else
      {
        // Plain classes need a public parameterless constructor.
        T module = (T)Activator.CreateInstance(type);
        Modules.Add(typeof(T), module);
        module.OnRegister();
        return (T)module;
      }
    }

    public static T GetModule<T>() where T : IModule
    {
      try
      {
        IModule module;
        // For an unregistered type, module stays null, so class-type modules come back as null
        // rather than throwing.
        Modules.TryGetValue(typeof(T), out module);
        return (T)module;
      }
      catch (Exception)
      {
        throw;
      }
    }

    public static void UnregisterModule<T>() where T : IModule
    {
      IModule module;
      if (Modules.TryGetValue(typeof(T), out module))
      {
        module.Dispose();
        Modules.Remove(typeof(T));
      }
    }

    public static void UnregisterAllModules() {
      //Copy to array to prevent invalid enumerATE
      Type[] types = Modules.Keys.ToArray();
      // Walks the key snapshot from last to first, disposing each module before removing its key.
      for (int i = types.Length - 1; i >= 0; i--)
      {
        Modules[types[i]].Dispose();
        Modules.Remove(types[i]);
      }

      Modules.Clear();
    }

    public static void OnFinishLoading()
    {
      foreach (var module in Modules)
      {
        module.Value.OnGameInitialized();
      }
    }
    #endregion
  }
}
