using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting;
using Microsoft.Win32;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters.Binary;
using System.Timers;

namespace FileSureInterface
{
	public class Helper
	{
		/// <summary>
		/// Try to connect to the service - this method will be called many times over the lifetime of the program.
		/// at the time of connection, an error string is returned and the return value for this method will be null.
		/// </summary>
		public static IFileSureService ConnectToService(string serviceLocation, ref string errorString)
		{
			return ConnectToService(serviceLocation, ref errorString, -1);
		}

		private static string FileSureRegKey
		{
			get
			{
				if (Environment.OSVersion.Version.Major >= 5 && IntPtr.Size == 8)
				{
					return @"SOFTWARE\Wow6432Node\DorleMex Software\FileSure";
				}
				return @"SOFTWARE\DorleMex Software\FileSure";
            }
		}

        public static int PortUsed
        {
            get
            {
                int iPort = 9085;

                try
                {
                    RegistryKey oK = Registry.LocalMachine.OpenSubKey(FileSureRegKey, false);

                    iPort = (int)oK.GetValue("PortUsed", 9085);
                    
                    oK.Close();
                }
                catch (System.Exception)
                {
                }

                return iPort;
            }
        }

        public static bool HasProcessLocking
        {
            get
            {
                int iDLP = 0;

                try
                {
                    RegistryKey oK = Registry.LocalMachine.OpenSubKey(FileSureRegKey, false);

                    iDLP = (int)oK.GetValue("DLP", 0);
                    oK.Close();
                }
                catch (System.Exception)
                {
                }

                return (iDLP > 0);
            }
        }

		public static IFileSureService ConnectToService(string serviceLocation, ref string errorString, int timeOut)
		{
			TcpClientChannel channel = null;

			if (m_serviceChannels == null)
                m_serviceChannels = new Dictionary<string, TcpClientChannel>();

            if(m_serviceChannels.ContainsKey(serviceLocation.ToLower()))
                channel = m_serviceChannels[serviceLocation.ToLower()];


			if (channel == null)
			{
				IDictionary channelProperties = new Hashtable();
				channelProperties["port"] = PortUsed;
				channelProperties["name"] = serviceLocation.ToLower();
				channelProperties["secure"] = true;
				channelProperties["tokenImpersonationLevel"] = "Impersonation";

				channelProperties["typeFilterLevel"] = "Full";

				channelProperties["connectionTimeout"] = 10000;
				if (timeOut != -1)
					channelProperties["timeout"] = timeOut;

				channel = new TcpClientChannel(channelProperties, null);

				try
				{
					ChannelServices.RegisterChannel(channel, true);
                    //Only cache for non-local service names. Local shouldn't go over the wire, so we don't have to worry about its availability
                    if(serviceLocation.CompareTo("127.0.0.1")!=0)
					    m_serviceChannels[serviceLocation.ToLower()] = channel;
				}
				catch (Exception)
				{
					///Most of these are 'already registered channel' errors which don't need to be logged - happens a lot
					///during the lifetime of the client GUI.
				}

            }

            //Try to connect to the service....
			string serverURL = string.Format("tcp://{0}:{1}/UFATServiceProxy", serviceLocation.Trim(), PortUsed);

			IFileSureService service = null;

			try
			{
				service = (IFileSureService)Activator.GetObject(typeof(IFileSureService), serverURL);
            } 
			catch (Exception e)
			{
				errorString = e.Message;

				Trace.WriteLine(errorString);
				return null;
			}
			try
			{
				if (service.Equals(null))
					Trace.WriteLine("Error: unable to locate server");
			}
			catch (Exception e)
			{
				errorString = e.Message;

				Trace.WriteLine(errorString);
				return null;
			}

			return service;
		}

		/// <summary>
		/// Try to connect to the service - this method will be called many times over the lifetime of the program.
		/// at the time of connection, an error string is returned and the return value for this method will be null.
		/// </summary>
		public static IFileSureService NewConnectionToService(string serviceLocation, ref string errorString)
		{
            //Try to connect to the service....
			string serverURL = string.Format("tcp://{0}:{1}/UFATServiceProxy", serviceLocation.Trim(), PortUsed);

			IFileSureService service = null;

			try
			{
                    service = (IFileSureService)Activator.GetObject(typeof(IFileSureService), serverURL);
            } 
			catch (Exception e)
			{
				errorString = e.Message;

				Trace.WriteLine(errorString);
				return null;
			}
			try
			{
				if (service.Equals(null))
					Trace.WriteLine("Error: unable to locate server");
			}
			catch (Exception e)
			{
				errorString = e.Message;

				Trace.WriteLine(errorString);
				return null;
			}

			return service;
		}

		private static Dictionary<string, TcpClientChannel> m_serviceChannels;

	}
}
