/*
 * Mutable static strings for the server host and the server-list URL.
 */
using UnityEngine;

public class SFSAPIServerConfig{
	public static string serverName = "203.0.113.10";

	public static string URL_LIST_OF_SERVERS = "http://balancer.game-server.example";
}
