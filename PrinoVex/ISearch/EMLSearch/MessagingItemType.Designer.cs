namespace PrinoVex.ISearch.EMLSearch
{
	public enum MessagingItemType
	{
		MAIL,
		CONTACTITEM,
		ATTACHMENT,
		NONE
	}
}
