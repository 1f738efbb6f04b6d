/*
 * Zenject installer that binds the given settings as a singleton. It binds every interface of
 * GraphQLClientProvider to one shared instance, so IGraphQLClientProvider, IInitializable,
 * ITickable and IDisposable all resolve to that object. Zenject then calls its Initialize, Tick
 * and Dispose.
 */
using OculusStudios.GraphQL.ClientInterface;
using Zenject;

namespace BeatSaber.GraphQL {
  public class GraphQLClientProviderInstaller : Installer<GraphQLClientProvider.Settings, GraphQLClientProviderInstaller> {
    readonly GraphQLClientProvider.Settings _graphQlClientProviderSettings;

    public GraphQLClientProviderInstaller(GraphQLClientProvider.Settings graphQlClientProviderSettings) {
      _graphQlClientProviderSettings = graphQlClientProviderSettings;
    }

    public override void InstallBindings() {
      Container.Bind<GraphQLClientProvider.Settings>().FromInstance(_graphQlClientProviderSettings).AsSingle();
      Container.BindInterfacesTo<GraphQLClientProvider>().AsSingle();
    }
  }
}
