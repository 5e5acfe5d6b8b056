/*
 * Holds a batch's numeric ID, name and batch code; the fields are readonly, so only the internal
 * constructor gives them values, and the public constructor leaves them zero and null.
 */
namespace Aladdin.HaspBss
{
	public class Batch
	{
		private readonly string _batchCode;
		private readonly int _id;
		private readonly string _name;

		public Batch()
		{
		}

		internal Batch(int inBatchID, string inName, string inBatchCode)
		{
			_id = inBatchID;
			_name = inName;
			_batchCode = inBatchCode;
		}


		public int ID
		{
			get
			{
				return _id;
			}
			set
			{
			}
		}

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
			}
		}

		public string BatchCode
		{
			get
			{
				return _batchCode;
			}
			set
			{
			}
		}
	}
}
