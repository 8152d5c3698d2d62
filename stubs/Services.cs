// Stand-in for the engine's online services (Unity.Services): sign-in and lobbies in memory. No server.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Unity.Services.Authentication;
using Unity.Services.Lobbies.Models;

namespace Unity.Services.Core
{
    public static class UnityServices { public static Task InitializeAsync() => Task.CompletedTask; }
}

namespace Unity.Services.Authentication
{
    public class AuthenticationService
    {
        public static AuthenticationService Instance { get; internal set; } = new();
        public string PlayerId { get; private set; }
        public bool IsSignedIn => PlayerId != null;
        public Task SignInAnonymouslyAsync() => Task.FromResult(PlayerId = Guid.NewGuid().ToString("N"));
    }
}

namespace Unity.Services.Lobbies.Models
{
    public class Player { public string Id; }
    public class Lobby
    {
        public string Id = Guid.NewGuid().ToString("N"), Name, LobbyCode;
        public int MaxPlayers;
        public List<Player> Players = new();
        public int AvailableSlots => MaxPlayers - Players.Count;
    }
}

namespace Unity.Services.Lobbies
{
    public class LobbyServiceException : Exception { public LobbyServiceException(string message) : base(message) { } }
    public class QueryResponse { public List<Lobby> Results; }

    public class LobbyService
    {
        public static LobbyService Instance { get; internal set; } = new();
        readonly List<Lobby> lobbies = new();
        readonly Random random = new();

        public Task<Lobby> CreateLobbyAsync(string lobbyName, int maxPlayers) => Task.FromResult(Create(lobbyName, maxPlayers, AuthenticationService.Instance.PlayerId));
        // The host's part: another player publishes a lobby.
        public Lobby Publish(string lobbyName) => Create(lobbyName, 4, Guid.NewGuid().ToString("N"));

        Lobby Create(string lobbyName, int maxPlayers, string hostId)
        {
            var code = Enumerable.Range(0, 6).Select(_ => (char)('A' + random.Next(26)));
            var lobby = new Lobby { Name = lobbyName, LobbyCode = string.Concat(code), MaxPlayers = maxPlayers, Players = { new Player { Id = hostId } } };
            lobbies.Add(lobby);
            return lobby;
        }

        public Task<QueryResponse> QueryLobbiesAsync() => Task.FromResult(new QueryResponse { Results = lobbies.Where(l => l.AvailableSlots > 0).ToList() });
        public Task<Lobby> QuickJoinLobbyAsync() => Join(l => l.AvailableSlots > 0, "No open lobby");
        public Task<Lobby> JoinLobbyByCodeAsync(string lobbyCode) => Join(l => l.LobbyCode == lobbyCode, $"No lobby has the code '{lobbyCode}'");
        public Task<Lobby> JoinLobbyByIdAsync(string lobbyId) => Join(l => l.Id == lobbyId, $"No lobby has the id '{lobbyId}'");

        Task<Lobby> Join(Func<Lobby, bool> match, string none)
        {
            var lobby = lobbies.FirstOrDefault(match) ?? throw new LobbyServiceException(none);
            if (lobby.AvailableSlots == 0) throw new LobbyServiceException($"Lobby '{lobby.Name}' is full");
            lobby.Players.Add(new Player { Id = AuthenticationService.Instance.PlayerId });
            return Task.FromResult(lobby);
        }

        public Task RemovePlayerAsync(string lobbyId, string playerId) =>
            lobbies.FirstOrDefault(l => l.Id == lobbyId)?.Players.RemoveAll(p => p.Id == playerId) > 0
                ? Task.CompletedTask : throw new LobbyServiceException($"No player '{playerId}' in that lobby");
    }
}
