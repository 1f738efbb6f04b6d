// Small working replacement for Meta's OculusStudios.MetaNetworking.Utils: only the members this library and its host call.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace OculusStudios.MetaNetworking.Utils {
  public interface IMetaApiUserAgentProvider {
    event Action userAgentDidChangeEvent;

    void SetHeader(Dictionary<string, string> headers);
  }

  public class MetaApiUserAgentProvider : IMetaApiUserAgentProvider {
    string _userAgent;

    public event Action userAgentDidChangeEvent;

    public string userAgent {
      get {
        return _userAgent;
      }
      set {
        _userAgent = value;
        userAgentDidChangeEvent?.Invoke();
      }
    }

    public MetaApiUserAgentProvider(string userAgent) {
      _userAgent = userAgent;
    }

    public void SetHeader(Dictionary<string, string> headers) {
      headers["User-Agent"] = _userAgent;
    }
  }

  public static class UnityAsyncHelper {
    public static async void InvokeSafe(Func<Task> action) {
      try {
        await action();
      } catch (Exception ex) {
        Debug.LogError(ex);
      }
    }
  }
}
