/*
 * Plain holder of a field name, a SearchConditionType and its data.
 */
namespace AssMgr
{
	public class SearchCondition 
	{
		public string strConditionField;
		public SearchConditionType eCondition;
		public string strConditionData;
	}
}
