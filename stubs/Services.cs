// Stand-in for the engine's online services (Unity.Services: core, authentication, lobbies), in
// memory for this process: anonymous sign-in gives a new player id, lobbies are kept in a list and
// joined by code, id or quick join. The host can have another player publish a lobby. No server.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Unity.Services.Authentication;
using Unity.Services.Lobbies.Models;

namespace Unity.Services.Core
{
    public static class UnityServices
    {
        public static Task InitializeAsync() => Task.CompletedTask;
    }
}

namespace Unity.Services.Authentication
{
    public class AuthenticationService
    {
        public static AuthenticationService Instance { get; internal set; } = new AuthenticationService();
        public string PlayerId { get; private set; }
        public bool IsSignedIn => PlayerId != null;
        public Task SignInAnonymouslyAsync()
        {
            PlayerId = Guid.NewGuid().ToString("N");
            return Task.CompletedTask;
        }
    }
}

namespace Unity.Services.Lobbies.Models
{
    public class Player { public string Id; }

    public class Lobby
    {
        public string Id, Name, LobbyCode;
        public int MaxPlayers;
        public List<Player> Players = new List<Player>();
        public int AvailableSlots => MaxPlayers - Players.Count;
    }
}

namespace Unity.Services.Lobbies
{
    public class LobbyServiceException : Exception
    {
        public LobbyServiceException(string message) : base(message) { }
    }

    public class QueryResponse { public List<Lobby> Results; }

    public class LobbyService
    {
        public static LobbyService Instance { get; internal set; } = new LobbyService();
        readonly List<Lobby> lobbies = new List<Lobby>();
        readonly Random random = new Random();

        public Task<Lobby> CreateLobbyAsync(string lobbyName, int maxPlayers) =>
            Task.FromResult(Create(lobbyName, maxPlayers, AuthenticationService.Instance.PlayerId));

        // The host's part: another player publishes a lobby.
        public Lobby Publish(string lobbyName) => Create(lobbyName, 4, Guid.NewGuid().ToString("N"));

        Lobby Create(string lobbyName, int maxPlayers, string hostId)
        {
            var lobby = new Lobby
            {
                Id = Guid.NewGuid().ToString("N"),
                Name = lobbyName,
                LobbyCode = new string(Enumerable.Range(0, 6).Select(_ => (char)('A' + random.Next(26))).ToArray()),
                MaxPlayers = maxPlayers,
            };
            lobby.Players.Add(new Player { Id = hostId });
            lobbies.Add(lobby);
            return lobby;
        }

        public Task<QueryResponse> QueryLobbiesAsync() =>
            Task.FromResult(new QueryResponse { Results = lobbies.Where(l => l.AvailableSlots > 0).ToList() });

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

        public Task RemovePlayerAsync(string lobbyId, string playerId)
        {
            var lobby = lobbies.FirstOrDefault(l => l.Id == lobbyId);
            if (lobby == null || lobby.Players.RemoveAll(p => p.Id == playerId) == 0)
                throw new LobbyServiceException($"No player '{playerId}' in that lobby");
            return Task.CompletedTask;
        }
    }
}
