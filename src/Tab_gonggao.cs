/*
 * Fills an announcement record from one tab-separated row, reading seven columns in fixed order,
 * and GetId hands back the parsed ID for Tab_gonggaoProvider.
 */
using System;
using Shark;

//公告
public class Tab_gonggao : IDataUnit
{
  public int ID;//ID
  public string Name;//Name
  public string RightTitle;//右侧小标题
  public string Content;//公告内容
  public string SignatureName;//签名称
  public string SignatureDate;//签名日期
  public bool SignatureVisible;//签名是否显示

  public void Load(string dataRow)
  {
    string [] part = dataRow.Split('\t');
    ID = int.Parse(part[0]);
    Name = part[1];
    RightTitle = part[2];
    Content = part[3];
    SignatureName = part[4];
    SignatureDate = part[5];
    // Any casing of "true" gives true; every other text, empty included, gives false.
    SignatureVisible = part[6].ToUpper().Equals("TRUE")? true : false;
  }

  public int GetId()
  {
    return ID;
  }
}

public class Tab_gonggaoProvider:DataInstance<Tab_gonggao>
{
  
}
