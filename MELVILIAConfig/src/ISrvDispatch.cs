/*
 * Contract for a dispatcher of service processes: it starts and frees automatic-processing
 * services, registers services and clients, finds free services and maps ports, signals child
 * services and sends them ChildServiceAction values, and holds config bytes and mail-send
 * parameters.
 */
namespace MELVILIA.Config
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Net.Sockets;

	public interface ISrvDispatch
	{
		/// <summary>
		/// The result is OK or NoFreePort, and the new service's description is returned through
		/// the out parameter.
		/// </summary>
		ServiceStartResult StartNewAutoprocService(out ServiceDescription servDescr);
		void FreeAutoProcService(ServiceDescription serviceDescription);
		void RegisterService(ServiceDescription serviceDescription);
		void RegisterService(ServiceDescription serviceDescription, Process serviceProcess);
		ServiceDescription FindFreeService();
		void RegisterClient(Guid id, ZEndPoint address);
		void UnregisterClient(Guid id);
		ServiceDescription GetDispatcher();
		bool MoveConnectionInfo();
		bool CheckServiceIsStarted(int port);
		void TerminateChildServices();
		void ActivateSignaling();
		ChildServiceAction SignalAndRcvAction(int port);
		void StopSignalling();
		void UpdateStationId(Guid stationPermanentId, Guid blockedResorceId);
		void StopService();
		byte[] Config { get; set; }
		List<ServiceDescription> GetDescriptions();
		int GetNewPortByPrev(int port);
		ServiceDescription FindFreeServiceForRareUse();
		SendMailParams SendParams { get; set; }
		bool IsServiceStoped();
		void SendToAllChildServices(ChildServiceAction action);
	}
}
