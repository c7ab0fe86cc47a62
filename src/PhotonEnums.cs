/*
 * Enums for logging, send targets, matchmaking, connection and join types, authentication, view
 * and transform synchronization, leaderboards, server regions and lobbies. Several use byte as the
 * underlying type or pin their values explicitly, so the numbers are fixed.
 */
using ExitGames.Client.Photon;
using UnityEngine;


/// <summary>
/// Logging detail levels.
/// </summary>
public enum PhotonLogLevel{ ErrorsOnly, Informational, Full }

/// <summary>
/// Target groups for sending.
/// </summary>
public enum PhotonTargets {All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer}

/// <summary>
/// Options for how rooms are picked when joining a random game.
/// </summary>
public enum MatchmakingMode : byte { 
    /// <summary>
    /// Byte-based; members take 0, 1 and 2 in declaration order, so reordering them changes their
    /// numbers.
    /// </summary>
    FillRoom,       
    SerialMatching, 
    RandomMatching }

/// <summary>
/// Connection states for the PUN client.
/// </summary>
public enum ConnectionState
{
    /// <summary>
    /// Implicit values 0 to 4 follow declaration order.
    /// </summary>
    Disconnected,
    Connecting,
    Connected,
    Disconnecting,
    InitializingApplication,
}

/// <summary>
/// Kinds of room join requests.
/// </summary>
internal enum JoinType
{
    /// <summary>
    /// Numbered explicitly from 0 to 3, so these values stay fixed.
    /// </summary>
    CreateGame = 0,
    JoinGame = 1,
    JoinRandomGame = 2,
    JoinOrCreateOnDemand = 3
}

/// <summary>Available server (types) for internal use, as nameserver and game server have special tasks..</summary>
public enum ServerConnection { MasterServer, GameServer, NameServer }

/// <summary>Options for the authentication of users.</summary>
public enum CustomAuthenticationType : byte
{
    /// <summary>Use a custom authentification service.</summary>
    Custom = 0,  // (default)

    /// <summary>Authenticates users by their Steam Account. Set auth values accordingly!</summary>
    Steam = 1,

    /// <summary>Authenticates users by their Facebook Account. Set token and CustomAuthenticationType accordingly!</summary>
    Facebook = 2,

    /// <summary>Disables custom authentification. Same as not providing any AuthenticationValues for connect (more precisely for: OpAuthenticate).</summary>
    None = 255
}


/// <summary>
/// Options for how the state of a view is synchronized.
/// </summary>
public enum ViewSynchronization { Off, ReliableDeltaCompressed, Unreliable, UnreliableOnChange }

/// <summary>Options for the type selection of OnSerializeTransform.</summary>
public enum OnSerializeTransform { OnlyPosition, OnlyRotation, OnlyScale, PositionAndRotation, All }

/// <summary>Options for type of serialization of OnSerializeRigidBody. This uses values of it's component, not the PhotonView.</summary>
public enum OnSerializeRigidBody { OnlyVelocity, OnlyAngularVelocity, All }

/// <summary>
/// Kinds of leaderboards.
/// </summary>
public enum LeaderboardType { Kills, Rating }

/// <summary>Regions of the cloud servers.</summary>
public enum CloudServerRegion { EU, US, Asia, Japan }

/// <summary>Types of lobbies.</summary>
public enum LobbyType : byte
{
    /// <summary>This lobby is the default lobby.</summary>
    Default = 0,

    /// <summary>
    /// The lobby values are the server's, with Default at 0 and this one at 2.
    /// </summary>
    SqlLobby = 2
}
