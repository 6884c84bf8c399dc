/*
 * Reports online when a DNS lookup of a fixed public host succeeds.
 */
using UnityEngine;
using System.Net.Sockets;
using System.Net;
using System;

public class InternetChecker
{
	public bool IsOnline()
	{
		try{
			Dns.GetHostEntry("www.google.com");
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}
}
