/*
 * Networked object that carries match messages between the two players. Each public sender calls
 * RemoteProcedureCall, which invokes the same name prefixed with RPC_ on the other player only, so
 * each sender name must match its receiver name. The receivers pass the data on to PhotonManager,
 * WallManager, RoundManager or GameManager.
 */
using UnityEngine;

public sealed class RPCRelay : Photon.MonoBehaviour {
	public void OnPhotonInstantiate (PhotonMessageInfo info) {
		// On the remote copy, which is the opponent's relay, the nickname and rating packed by
		// GenerateRPCRelayManager become the opponent info. This copy then becomes the relay used
		// for sending.
		if (!photonView.isMine) {
			string clientName = (string) photonView.instantiationData[0];
			int clientRating = (int) photonView.instantiationData[1];
			PhotonManager.Instance.SetOpponentInfo(clientName, clientRating);
			PhotonManager.Instance.RpcRelay = this;
		}
	}

	public void RemoteProcedureCall (string methodName, params object[] parameters) {
		// Calls made while not joined to a room are dropped without any error.
		if (PhotonNetwork.connectionStateDetailed == PeerState.Joined) {
			photonView.RPC("RPC_" + methodName, PhotonTargets.Others, parameters);
			ConsoleLogger.Log("[RPC] Sending RPC: " + methodName);
		}
	}

	[RPC] public void RPC_ClientReady (string clientName, int clientRating) {
		ConsoleLogger.Log("[RPC] Received RPC: ClientReady");
		// The sender's name and rating become this side's opponent info.
		PhotonManager.Instance.SetOpponentInfo(clientName, clientRating);
		PhotonManager.Instance.SetNetworkMatchReady();
	}

	public void ClientReady () {
		RemoteProcedureCall("ClientReady", ShootoutPersistence.Instance.Nickname, ShootoutPersistence.Instance.Rating);
	}

	[RPC] public void RPC_SendFixedTimes (int[] fixedTimes) {
		ConsoleLogger.Log("[RPC] Received RPC: SendFixedTimes");
		// The receiver adopts the wall open times drawn in StartNetworkMatch, so both players
		// share the same sequence.
		WallManager.Instance.FixedTimes = fixedTimes;
		PhotonManager.Instance.SetNetworkMatchReady();
	}

	public void SendFixedTimes (int[] fixedTimes) {
		RemoteProcedureCall("SendFixedTimes", fixedTimes);
	}

	[RPC] public void RPC_Fire (float reactionMs, int wallOpenCount) {
		ConsoleLogger.Log("[RPC] Received RPC: Fire");
		RoundManager.Instance.NetworkReceivedFire(reactionMs, wallOpenCount);
	}

	public void Fire (float reactionMs, int wallOpenCount) {
		RemoteProcedureCall("Fire", reactionMs, wallOpenCount);
	}

	[RPC] public void RPC_Die () {
		ConsoleLogger.Log("[RPC] Received RPC: Die");
		RoundManager.Instance.NetworkReceivedOpponentHit();
	}

	public void Die () {
		RemoteProcedureCall("Die");
	}

	[RPC] public void RPC_Kill (float reactionMs) {
		ConsoleLogger.Log("[RPC] Received RPC: Kill");
		RoundManager.Instance.NetworkReceivedPlayerHit(reactionMs);
	}

	public void Kill (float reactionMs) {
		RemoteProcedureCall("Kill", reactionMs);
	}

	[RPC] public void RPC_CancelMatch () {
		ConsoleLogger.Log("[RPC] Received RPC: CancelMatch");
		GameManager.Instance.CancelNetworkMatch();
	}

	public void CancelMatch () {
		RemoteProcedureCall("CancelMatch");
	}
}
