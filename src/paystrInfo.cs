//待验证的支付订单
public struct paystrInfo
{
	public string orderid;
	public string propid;
	public int count;
	public bool hasSendMessage;

	/// <summary>
	/// hasSendMessage is left out; only the order id, prop id and count are written.
	/// </summary>
	public string GetJson()
	{
		LitJson.JsonData json = new LitJson.JsonData();
		json["OrderIDStr"] = orderid;
		json["PropID"] = propid;
		json["Count"] = count;
		return json.ToJson();
	}
}
