/*
 * Carries the outcome of a data layer call. It holds a result type plus at most one payload,
 * chosen by the constructor: an error message, a DataSet or a plain object. Every field can still
 * be changed afterwards through its property.
 */
using System.Data;
namespace EvnoFen
{
	/// <summary>
	/// Summary description for DataLayerResult.
	/// </summary>
	public class DataLayerResult
	{
		private DataLayerResultType		m_ResultType;
		private string					m_ErrorMessage		= null;
		private DataSet					m_data;
		private object					o_data;

		public DataLayerResult(DataLayerResultType type)
		{
			m_ResultType = type;
		}

		public DataLayerResult(DataLayerResultType type, string message)
		{
			m_ResultType = type;
			m_ErrorMessage = message;
		}
	
		public DataLayerResult(DataLayerResultType type, DataSet DataSet)
		{
			m_ResultType = type;	
			m_data = DataSet;
		}
		
		/// <summary>
		/// The overload that runs decides where a payload lands. A value whose static type is
		/// DataSet goes to the DataSet property. The same value typed as object lands in data, and
		/// a string lands in ErrorMessage.
		/// </summary>
		public DataLayerResult(DataLayerResultType type, object data)
		{
			m_ResultType = type;	
			o_data = data;
		}
		
		public DataLayerResultType ResultType
		{
			get {return m_ResultType;}
			set {m_ResultType = value;}
		}

		public string ErrorMessage
		{
			get {return m_ErrorMessage;}
			set {m_ErrorMessage = value;}
		}

		public DataSet DataSet
		{
			get {return m_data;}
			set {m_data = value;}
		}

		public object data
		{
			get {return o_data;}
			set {o_data = value;}
		}
	}
}
