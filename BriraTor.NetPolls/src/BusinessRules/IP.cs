/*
 * Passes voter addresses through to the data provider. Each method constructs a Provider, asks it
 * for an INetPollsDataProvider through GetInstance, and hands its arguments on unchanged.
 */
using System.Data.SqlClient;

namespace BriraTor.NetPolls.BusinessRules
{
public class IP
	{

		public void AddIPAddress(Data.IPData newIP)
		{
			DataProvider.Provider dataprovider = new DataProvider.Provider();

			DataProvider.INetPollsDataProvider idataprovider = dataprovider.GetInstance();

			idataprovider.AddIPAddress(newIP);

		}

		public void DeleteIPAddress(int pollId, string sIP)
		{

			DataProvider.Provider dataprovider = new BriraTor.NetPolls.DataProvider.Provider();

			DataProvider.INetPollsDataProvider idataprovider = dataprovider.GetInstance();

			idataprovider.DeleteIPAddress(pollId, sIP);

		}

	} // end Class
} // end Namespace
