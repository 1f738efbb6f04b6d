/*
 * Runs the GraphQL client provider once outside Unity and prints what it handed the client. Main
 * binds a fixed-token platform and a user agent provider, and lets the installer asset add the
 * provider. It then drives the provider through IInitializable, ITickable and IDisposable in that
 * order: initialize and wait for its finish event, tick three frames, change the user agent,
 * dispose.
 */
using System;
using System.Threading;
using OculusStudios.GraphQL.Client;
using OculusStudios.MetaNetworking.Utils;
using OculusStudios.Platform.Core;
using UnityEngine;
using Zenject;

namespace BeatSaber.GraphQL.Example {
  // The start: does the part of Unity and the game's Zenject context for GraphQLClientProviderInstallerSO.
  // Arguments: [app version] [endpoint] [is dev server].
  public static class Program {
    public static void Main(string[] args) {
      // With no arguments the version is 1.40.0_1234, which the tests show becomes client_version
      // 1.40.0; a version without three numbers makes initialization fail.
      Application.version = args.Length > 0 ? args[0] : "1.40.0_1234";
      var endpoint = args.Length > 1 ? args[1] : "http://localhost:8080/graphql";
      // bool.Parse accepts only true or false, ignoring case, and throws FormatException for
      // anything else.
      var isDevServer = args.Length > 2 && bool.Parse(args[2]);

      var container = new DiContainer();
      var userAgentProvider = new MetaApiUserAgentProvider("BeatSaberExample/1.0");
      container.Bind<IPlatform>().FromInstance(new DummyPlatform("example-access-token")).AsSingle();
      container.Bind<IMetaApiUserAgentProvider>().FromInstance(userAgentProvider).AsSingle();

      var installer = new GraphQLClientProviderInstallerSO();
      installer.Container = container;
      installer.SetEndpoint(endpoint, isDevServer);
      installer.InstallBindings();

      var provider = container.Resolve<IGraphQLClientProvider>();
      var finished = new ManualResetEventSlim();
      // Subscribed before Initialize so that a synchronous finish is not missed; Wait then blocks
      // until the event fires.
      provider.initializationDidFinishEvent += finished.Set;
      container.Resolve<IInitializable>().Initialize();
      finished.Wait();
      Console.WriteLine("state: " + provider.initializationState);

      // A null client passes this cast and skips the prints; a client of another IGraphQLClient
      // type makes it throw.
      var client = (GraphQLClient)provider.graphQLClient;
      if (client != null) {
        Console.WriteLine("endpoint: " + client.endpoint);
        Console.WriteLine("access token: " + client.accessToken);
        Console.WriteLine("request timeout ms: " + client.requestTimeoutMs);
        Console.WriteLine("headers: " + string.Join(", ", client.customAppHeaders));
      }

      // Three ticks of 0.25 give updatedTime 0.75 if the client exists by the first tick.
      Time.deltaTime = 0.25f;
      var tickable = container.Resolve<ITickable>();
      for (var frame = 0; frame < 3; frame++) {
        tickable.Tick();
      }
      userAgentProvider.userAgent = "BeatSaberExample/2.0";
      container.Resolve<IDisposable>().Dispose();

      if (client != null) {
        Console.WriteLine("headers after user agent change: " + string.Join(", ", client.customAppHeaders));
        Console.WriteLine("online: " + client.isOnline);
        Console.WriteLine("ticked time: " + client.updatedTime);
      }
    }
  }
}
