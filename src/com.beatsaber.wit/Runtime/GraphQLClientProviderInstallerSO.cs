/*
 * Asset-based installer that builds provider settings from its serialized auto-initialize flag and
 * the current endpoint. A dev server gets a 90000 ms request timeout override, and any other
 * endpoint gets 0. SetEndpoint only affects bindings installed after it is called.
 */
using OculusStudios.GraphQL.ClientInterface;
using UnityEngine;
using Zenject;

namespace BeatSaber.GraphQL {
  public class GraphQLClientProviderInstallerSO : ScriptableObjectInstaller {
    [SerializeField]
    bool _autoInitialize = true;

    string _endpoint = "https://graph.oculus.com/graphql";

    bool _isDevServer;

    public void SetEndpoint(string endpoint, bool isDevServer) {
      _endpoint = endpoint;
      _isDevServer = isDevServer;
    }

    public override void InstallBindings() {
      var requestTimeoutMsOverride = _isDevServer ? 90_000 : 0;
      var settings = new GraphQLClientProvider.Settings(_endpoint, _autoInitialize, requestTimeoutMsOverride);
      GraphQLClientProviderInstaller.Install(Container, settings);
    }
  }
}
