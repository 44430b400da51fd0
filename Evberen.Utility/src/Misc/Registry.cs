/*
 * Reads, writes and deletes Windows registry values and keys under one main path beneath a root
 * key, which defaults to LocalMachine. Each value access builds its key path through GetFullPath,
 * joining the main path and an optional sub path with a backslash. Reads go through
 * GetValueAsObject, which opens the key read-only and falls back to the caller's default on any
 * exception. Writes go through SetValueAsObject, which creates each missing key segment and
 * reports failure as false.
 */
using System;
using Microsoft.Win32;
using Evberen.Utility.Defines;

namespace Evberen.Utility.Misc {
  public class Registry {

    /// <summary>
    /// Root key that every path in this class is resolved against; this class does not close it.
    /// </summary>
    private RegistryKey registryKey;


    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="mainPath">注册表主键路径</param>
    public Registry(string mainPath)
      : this(mainPath, Microsoft.Win32.Registry.LocalMachine) {
    }

    /// <summary>
    /// Backslash-separated path relative to the root key; changing it through MainPath redirects
    /// all later calls.
    /// </summary>
    private string mainPath = "";

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="mainPath">注册表主键路径</param>
    /// <param name="registryKey">注册表根键</param>
    public Registry(string mainPath, RegistryKey registryKey) {
      this.mainPath = mainPath;
      this.registryKey = registryKey;
    }

    /// <summary>
    /// 获取或设置注册表键主路径
    /// </summary>
    public string MainPath {
      get { return mainPath; }
      set { mainPath = value; }
    }

    /// <summary>
    /// 静态方法，用于创建Elau注册表
    /// </summary>
    public static Registry CreateEvberenRegistry() {
      return new Registry(Evberen.Utility.Defines.Registry.EvberenKey);
    }


    public static Registry CreateEvberenRegistry(RegistryKey registryKey) {
      return new Registry(Evberen.Utility.Defines.Registry.EvberenKey, registryKey);
    }

    /// <summary>
    /// 获取注册表名称对应的值
    /// </summary>
    /// <param name="name">名称</param>
    /// <param name="defaultValue">默认值</param>
    /// <returns>该名称对应的注册表值</returns>
    public object GetValue(string name, object defaultValue) {
      return this.GetValueAsObject(null, name, defaultValue);
    }

    /// <summary>
    /// 获取注册表名称对应的值
    /// </summary>
    /// <param name="name">名称</param>
    /// <param name="defaultValue">默认值</param>
    /// <returns>该名称对应的注册表值</returns>
    public int GetValue(string name, int defaultValue) {
      // The cast sits outside the helper's try block, so a stored value of another type, such as a
      // string, throws InvalidCastException to the caller instead of giving the default.
      return (int)GetValueAsObject(null, name, defaultValue);
    }

    /// <summary>
    /// 获取注册表名称对应的值
    /// </summary>
    /// <param name="name">名称</param>
    /// <param name="defaultValue">默认值</param>
    /// <returns>该名称对应的注册表值</returns>
    public string GetValue(string name, string defaultValue) {
      return GetValueAsObject(null, name, defaultValue) as string;
    }



    /// <summary>
    /// 获取注册表名称对应的值
    /// </summary>
    /// <param name="subPath">子目录路径，相对主键路径</param>
    /// <param name="name">名称</param>
    /// <param name="defaultValue">默认值</param>
    /// <returns>该名称对应的注册表值</returns>
    public string GetValue(string subPath, string name, string defaultValue) {
      return GetValueAsObject(subPath, name, defaultValue) as string;
    }


    /// <summary>
    /// 获取注册表名称对应的值
    /// </summary>
    /// <param name="subPath">子目录路径，相对主键路径</param>
    /// <param name="name">名称</param>
    /// <param name="defaultValue">默认值</param>
    /// <returns>该名称对应的注册表值</returns>
    public int GetValue(string subPath, string name, int defaultValue) {
      return (int)GetValueAsObject(subPath, name, defaultValue);
    }




    /// <summary>
    /// 获取注册表名称对应的值
    /// </summary>
    /// <param name="subPath">子目录路径，相对主键路径</param>
    /// <param name="name">名称</param>
    /// <param name="defaultValue">默认值</param>
    /// <returns>该名称对应的注册表值</returns>
    public object GetValue(string subPath, string name, object defaultValue) {
      return GetValueAsObject(subPath, name, defaultValue);
    }



    /// <summary>
    /// 设置该名称对应的注册表值
    /// </summary>
    /// <param name="name">名称</param>
    /// <param name="value">值</param>
    /// <returns>设置是否成功</returns>
    public bool SetValue(string name, int value) {
      return SetValueAsObject(null, name, value);
    }


    /// <summary>
    /// 设置该名称对应的注册表值
    /// </summary>
    /// <param name="name">名称</param>
    /// <param name="value">值</param>
    /// <returns>设置是否成功</returns>
    public bool SetValue(string name, string value) {
      return SetValueAsObject(null, name, value);
    }


    /// <summary>
    /// 设置该名称对应的注册表值
    /// </summary>
    /// <param name="subPath">子目录路径，相对主键路径</param>
    /// <param name="name">名称</param>
    /// <param name="value">值</param>
    /// <returns>设置是否成功</returns>
    public bool SetValue(string subPath, string name, object value) {
      return SetValueAsObject(subPath, name, value);
    }

    /// <summary>
    /// 删除该注册表主键
    /// </summary>
    public void Delete() {
      // At least two segments are needed because the last one is deleted from its parent; for
      // "Software\\A\\B" the parent is "Software\\A" and the key "B" is deleted with its whole
      // tree.
      if (mainPath == null || mainPath.Split('\\').Length < 2) {
        throw new ArgumentOutOfRangeException();
      }

      int pos = mainPath.LastIndexOf('\\');

      String parentPath = mainPath.Substring(0, pos);
      String subKeyName = mainPath.Substring(pos + 1);
      RegistryKey parentKey = registryKey.OpenSubKey(parentPath, true);

      parentKey.DeleteSubKeyTree(subKeyName);
    }

    /// <summary>
    /// 删除该主键下所有的子键
    /// </summary>
    public void DeleteSubKeys() {
      // Opens the main key writable, which is needed to delete subkeys through it; the main key
      // itself and its values are kept.
      RegistryKey parentKey = registryKey.OpenSubKey(mainPath, true);
      String[] subKeys = parentKey.GetSubKeyNames();

      foreach (String subKey in subKeys) {
        parentKey.DeleteSubKeyTree(subKey);
      }
    }

    /// <summary>
    /// 删除相对于该主键的子键
    /// </summary>
    public void DeleteSubKeys(String subPath) {
      RegistryKey parentKey = registryKey.OpenSubKey(mainPath, true);
      parentKey.DeleteSubKeyTree(subPath);
    }

    /// <summary>
    /// 删除相对于主键位置指定的值
    /// </summary>
    /// <param name="subPath">相对于主键的子路径</param>
    /// <param name="name">值的名称</param>
    public void DeleteValue(string subPath, string name) {
      // CreateSubKey opens the key writable and creates it when missing; the existence check
      // matters because RegistryKey.DeleteValue(string) throws when the value is absent.
      RegistryKey regKey = registryKey.CreateSubKey(GetFullPath(subPath));
      if (regKey.GetValue(name) != null) {
        regKey.DeleteValue(name);
      }
    }





    private bool SetValueAsObject(string subPath, string name, object value) {
      try {
        // Creating one segment at a time from the root makes every missing key along the path; for
        // "Software\\X\\Sub" it creates or opens "Software", then "X", then "Sub".
        string[] paths = GetFullPath(subPath).Split('\\');
        RegistryKey key = registryKey;
        for (int i = 0; i < paths.Length; ++i) {
          key = key.CreateSubKey(paths[i]);
        }
        // Any failure here or in key creation, such as missing write access, lands in the catch
        // and becomes false.
        key.SetValue(name, value);
        return true;
      } catch {
      }
      return false;
    }

    private object GetValueAsObject(string subPath, string name, object defaultValue) {
      try {
        // OpenSubKey returns null for a missing key, so the next GetValue throws and the catch
        // returns the default; the default is also returned when the key exists but the name does
        // not.
        RegistryKey key = registryKey.OpenSubKey(GetFullPath(subPath));
        return key.GetValue(name, defaultValue);
      } catch {
      }
      return defaultValue;
    }


    private string GetFullPath(String subPath) {
      string path = mainPath;
      // A null or empty sub path means the main key itself; otherwise "Software\\X" with "Sub"
      // gives "Software\\X\\Sub".
      if (subPath != null && subPath != "") {
        path = path + '\\' + subPath;
      }
      return path;
    }

  }
}
