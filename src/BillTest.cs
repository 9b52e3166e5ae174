/*
 * Reconciles the fahuo records against the total records, with each step driven by a key press in
 * Update. XMLRead fills four shared lists from two XML files through the XmlElementRead helper.
 * StartCheck splits fahuoList by whether each record's num appears in totalList, then by whether
 * that num matched more than one total row. CreateSingleXml writes the single-match records to
 * disk, so the keys must be pressed in order: Space to load, Z to check, then C to export. Test
 * only reports nums that repeat within totalList.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;

public class BillTest : MonoBehaviour
{
    
    /// <summary>
    /// Records from the fahuoConfig section; StartCheck matches this list against totalList.
    /// </summary>
    private List<FahuoItem> fahuoList = new List<FahuoItem>();

    private List<PassItem> passList = new List<PassItem>();

    private List<TotalItem> totalList = new List<TotalItem>();

    private List<DetailItem> detailList = new List<DetailItem>();

    /// <summary>
    /// Filled by StartCheck with fahuo records whose num matched no total row.
    /// </summary>
    private List<FahuoItem> notExistInTotalList = new List<FahuoItem>();

    /// <summary>
    /// Gets one entry per matching total row, so a fahuo record matching three rows appears here
    /// three times.
    /// </summary>
    private List<FahuoItem> existInTotalList = new List<FahuoItem>();

    /// <summary>
    /// Entries of existInTotalList whose num matched more than one total row, duplicates included.
    /// </summary>
    private List<FahuoItem> notSingleList = new List<FahuoItem>();

    /// <summary>
    /// Entries whose num matched exactly one total row; CreateSingleXml writes this list.
    /// </summary>
    private List<FahuoItem> singleList = new List<FahuoItem>();

    private List<FahuoItem> countWrongList = new List<FahuoItem>();

    private List<FahuoItem> rightList = new List<FahuoItem>();

    private void Start()
    {
    }

    /// <summary>
    /// Each key triggers one step, and nothing checks that earlier steps ran: pressing Z before
    /// Space checks empty lists, and pressing C before Z writes an objects root with no children.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            XMLRead();
        }

        if (Input.GetKeyDown(KeyCode.Z))
        {
            StartCheck();
        }

        if (Input.GetKeyDown(KeyCode.T))
        {
            Test();
        }

        if(Input.GetKeyDown(KeyCode.C))
        {
            Debug.Log("c CLICK");
            CreateSingleXml();
        }
    }

    /// <summary>
    /// Loads BillConfig for the pass and fahuo sections, then TotalConfig for the total and detail
    /// sections. ReadConfig selects a section and ReadElementByIndex selects an element, so each
    /// ReadString or ReadInt call reads a field of the element chosen last. Ids are 1-based
    /// positions within their section. Every list is cleared before its loop, so pressing Space
    /// again replaces the data instead of appending to it, and the new objects start with repeatNum
    /// 1.
    /// </summary>
    private void XMLRead()
    {
        XmlElementRead.LoadXML("BillConfig");
        XmlElementRead.ReadConfig("passConfig");

        Debug.Log(XmlElementRead.GetElementCount());

        passList.Clear();

        for (int i = 0; i < XmlElementRead.GetElementCount(); i++)
        {
            XmlElementRead.ReadElementByIndex(i);

            PassItem pass = new PassItem();

            pass.id = i + 1;
            pass.date = XmlElementRead.ReadString("date");
            pass.num = XmlElementRead.ReadString("num");
            pass.dest = XmlElementRead.ReadString("dest");
            pass.height = XmlElementRead.ReadString("height");
            pass.passCost = XmlElementRead.ReadString("passCost");
            pass.passType = XmlElementRead.ReadString("passType");
            pass.paperType = XmlElementRead.ReadString("paperType");
            pass.paperCost = XmlElementRead.ReadString("paperCost");
            pass.opCost = XmlElementRead.ReadString("opCost");
            pass.remark = XmlElementRead.ReadString("remark");

            passList.Add(pass);
        }

        fahuoList.Clear();
        XmlElementRead.ReadConfig("fahuoConfig");

        Debug.Log(XmlElementRead.GetElementCount());

        for (int i = 0; i < XmlElementRead.GetElementCount(); i++)
        {
            XmlElementRead.ReadElementByIndex(i);

            FahuoItem fahuo = new FahuoItem();

            fahuo.id = i + 1;
            fahuo.date = XmlElementRead.ReadString("date");
            fahuo.num = XmlElementRead.ReadString("num");
            fahuo.passType = XmlElementRead.ReadString("passType");
            fahuo.itemType = XmlElementRead.ReadString("itemType");
            fahuo.cnt = XmlElementRead.ReadInt("cnt");
            fahuo.unitCost = XmlElementRead.ReadString("unitCost");
            fahuo.realCost = XmlElementRead.ReadString("realCost");
            fahuo.remark = XmlElementRead.ReadString("remark");

            fahuoList.Add(fahuo);
        }

        // BillConfig is released before TotalConfig is loaded, and the total and detail reads
        // below depend on that second LoadXML.
        XmlElementRead.UnLoadXML();


        XmlElementRead.LoadXML("TotalConfig");

        totalList.Clear();
        XmlElementRead.ReadConfig("totalConfigConfig");

        Debug.Log(XmlElementRead.GetElementCount());

        for (int i = 0; i < XmlElementRead.GetElementCount(); i++)
        {
            XmlElementRead.ReadElementByIndex(i);

            TotalItem item = new TotalItem();

            item.id = i + 1;
            item.billNum = XmlElementRead.ReadString("billNum");
            item.nickName = XmlElementRead.ReadString("nickName");
            item.realPay = XmlElementRead.ReadString("realPay");
            item.billState = XmlElementRead.ReadString("billState");
            item.msg = XmlElementRead.ReadString("msg");
            item.receiverName = XmlElementRead.ReadString("receiverName");
            item.creatDate = XmlElementRead.ReadString("creatDate");
            item.payDate = XmlElementRead.ReadString("payDate");
            item.title = XmlElementRead.ReadString("title");
            item.itemType = XmlElementRead.ReadString("itemType");
            item.num = XmlElementRead.ReadString("num");
            item.passType = XmlElementRead.ReadString("passType");
            item.remark = XmlElementRead.ReadString("remark");
            item.cnt = XmlElementRead.ReadInt("cnt");
            item.refund = XmlElementRead.ReadString("refund");
            item.pay = XmlElementRead.ReadString("pay");

            totalList.Add(item);
        }


        XmlElementRead.ReadConfig("detailConfig");
        detailList.Clear();

        Debug.Log(XmlElementRead.GetElementCount());

        for (int i = 0; i < XmlElementRead.GetElementCount(); i++)
        {
            XmlElementRead.ReadElementByIndex(i);

            DetailItem item = new DetailItem();

            item.id = i + 1;

            item.billNum = XmlElementRead.ReadString("billNum");
            item.title = XmlElementRead.ReadString("title");
            item.cost = XmlElementRead.ReadString("cost");
            item.cnt = XmlElementRead.ReadInt("cnt");
            item.itemType = XmlElementRead.ReadString("itemType");
            item.color = XmlElementRead.ReadString("color");
            item.taocan = XmlElementRead.ReadString("taocan");
            item.remark = XmlElementRead.ReadString("remark");
            item.state = XmlElementRead.ReadString("state");
            item.itemTypeEx = XmlElementRead.ReadString("itemTypeEx");

            detailList.Add(item);
        }

        XmlElementRead.UnLoadXML();

        Debug.Log("所有配置加载完毕");
    }


    /// <summary>
    /// Rebuilds the result lists from fahuoList and totalList, which XMLRead must have filled
    /// first. repeatNum is incremented on the fahuo objects themselves and is not reset here, so
    /// the counts describe a single check only when XMLRead has run since the previous one.
    /// </summary>
    private void StartCheck()
    {
        rightList.Clear();
        notExistInTotalList.Clear();
        existInTotalList.Clear();
        notSingleList.Clear();
        singleList.Clear();
        countWrongList.Clear();

        for (int i = 0; i < fahuoList.Count; i++)
        {
            foreach(TotalItem item in totalList)
            {
                // Total nums carry a three-character prefix that is dropped before comparing; for
                // example, a total num of "ABC123" matches a fahuo num of "123". A non-empty total
                // num shorter than three characters makes Substring throw. The loop does not stop
                // at the first match, so each matching total row adds another entry.
                if(!string.IsNullOrEmpty(item.num) && item.num.Substring(3,item.num.Length - 3) == fahuoList[i].num)
                {
                    existInTotalList.Add(fahuoList[i]);
                }
            }

            // List.Contains goes through FahuoItem.Equals, so this compares by num rather than by
            // reference.
            if (!existInTotalList.Contains(fahuoList[i]))
            {
                notExistInTotalList.Add(fahuoList[i]);
            }
        }

        Debug.Log("在总表里的有" + existInTotalList.Count);

        //列表按num去重，重复的显示关联数量
        Dictionary<string, FahuoItem> fahuoDic = new Dictionary<string, FahuoItem>();
        List<string> repeatIdNumList = new List<string>();

        // The first entry seen for a num becomes the dictionary value, and its repeatNum counts
        // every entry with that num; a num added twice ends with repeatNum 2.
        foreach (var item in existInTotalList)
        {
            if(fahuoDic.ContainsKey(item.num))
            {
                fahuoDic[item.num].repeatNum += 1;
            }
            else
            {
                fahuoDic.Add(item.num,item);
            }
        }

        int count = 0;
        foreach (var item in fahuoDic)
        {
            if(item.Value.repeatNum > 1)
            {
                count++;

                repeatIdNumList.Add(item.Key);

                Debug.Log(string.Format("num：{0}", item.Key));
            }
        }

        Debug.Log("重复的条目有" + count + "条");

        // Every entry that shares a repeated num goes to notSingleList, so a fahuo record matching
        // two total rows appears there twice.
        for (int i = 0; i < existInTotalList.Count; i++)
        {
            if(repeatIdNumList.Contains(existInTotalList[i].num))
            {
                notSingleList.Add(existInTotalList[i]);
            }
            else
            {
                singleList.Add(existInTotalList[i]);
            }
        }
    }

    /// <summary>
    /// Counts total rows per num in the same way StartCheck counts fahuo entries, storing each
    /// count on the first TotalItem seen for that num, and logs every num that appears more than
    /// once. Rows that share an empty num are grouped together as well.
    /// </summary>
    private void Test()
    {
        Dictionary<string, TotalItem> totalDic = new Dictionary<string, TotalItem>();
        List<TotalItem> repeatNumList = new List<TotalItem>();

        foreach (var item in totalList)
        {
            if (totalDic.ContainsKey(item.num))
            {
                totalDic[item.num].repeatNum += 1;
            }
            else
            {
                totalDic.Add(item.num, item);
            }
        }

        int count = 0;
        foreach (var item in totalDic)
        {
            if (item.Value.repeatNum > 1)
            {
                count++;

                repeatNumList.Add(item.Value);

                Debug.Log(string.Format("num：{0}", item.Key));
            }
        }

        Debug.Log("重复的条目有" + count + "条");
    }

    /// <summary>
    /// Writes singleList to single.xml under Application.dataPath, with one messages element per
    /// record under an objects root. Each messages element holds date, num, passType, itemType,
    /// cnt, unitCost, realCost and remark, in that order. The file is created only when it does not
    /// exist yet, so an existing single.xml must be removed before a new export can be written.
    /// </summary>
    public void CreateSingleXml()
    {
        string xmlPath = Application.dataPath + "/single.xml";

        if (!File.Exists(xmlPath))
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement xmlElem = xmlDoc.CreateElement("objects");

            for (int i = 0; i < singleList.Count; i++)
            {
                XmlElement xmlMap = xmlDoc.CreateElement("messages");

                XmlElement element = xmlDoc.CreateElement("发货时间");
                element.InnerText = singleList[i].date;
                xmlMap.AppendChild(element);

                element = xmlDoc.CreateElement("物流单号");
                element.InnerText = singleList[i].num;
                xmlMap.AppendChild(element);

                element = xmlDoc.CreateElement("物流公司");
                element.InnerText = singleList[i].passType;
                xmlMap.AppendChild(element);

                element = xmlDoc.CreateElement("商品简称");
                element.InnerText = singleList[i].itemType;
                xmlMap.AppendChild(element);

                element = xmlDoc.CreateElement("数量");
                element.InnerText = singleList[i].cnt.ToString();
                xmlMap.AppendChild(element);

                element = xmlDoc.CreateElement("实际单价");
                element.InnerText = singleList[i].unitCost;
                xmlMap.AppendChild(element);

                element = xmlDoc.CreateElement("实际金额");
                element.InnerText = singleList[i].realCost;
                xmlMap.AppendChild(element);

                element = xmlDoc.CreateElement("备注");
                element.InnerText = singleList[i].remark;
                xmlMap.AppendChild(element);
                xmlElem.AppendChild(xmlMap);
            }

            xmlDoc.AppendChild(xmlElem);
            xmlDoc.Save(xmlPath); 
        } 
    }


    

    //发货
    public class FahuoItem : IEquatable<FahuoItem>
    {
        public int id;
        public string date;
        public string num;
        public string passType;
        public string itemType;
        public int cnt;
        public string unitCost;
        public string realCost;
        public string remark;

        /// <summary>
        /// Starts at 1 for the record itself; StartCheck adds one for each further existInTotalList
        /// entry that has the same num.
        /// </summary>
        public int repeatNum = 1;

        /// <summary>
        /// Equality and hashing use num only, so List.Contains and hash-based collections treat
        /// records with the same num as one.
        /// </summary>
        public bool Equals(FahuoItem other)
        {
            return num == other.num;
        }

        public override int GetHashCode()
        {
            return num.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("num:{0}",num);
        }
    }
    //运单
    public class PassItem
    {
        public int id;
        public string date;
        public string num;
        public string dest;
        public string height;
        public string passCost;
        public string passType;
        public string paperType;
        public string paperCost;
        public string opCost;
        public string remark;
    }
    //总表
    public class TotalItem
    {
        public int id;
        public string billNum; //订单编号
        public string nickName; // 买家会员名
        public string realPay; //实收款
        public string billState; //订单状态
        public string msg; //买家留言
        public string receiverName; //收货人姓名
        public string creatDate;  //订单创建时间
        public string payDate;   //付款时间

        public string title; //宝贝标题
        public string itemType; //商品简称
        public string num;  //物流单号
        public string passType; //物流公司
        public string remark;
        public int cnt; //宝贝总数量
        public string refund; //退款金额
        public string pay;  //买家应付邮费

        /// <summary>
        /// Counts the total rows that share this num; in this code only Test increments and reads
        /// it.
        /// </summary>
        public int repeatNum = 1;
    }

    //详单
    public class DetailItem
    {
        public int id;                
        public string billNum; //订单编号
        public string title; //宝贝标题	
        public string cost; //宝贝实际总价	
        public int cnt; //数量
        public string itemType; //商品简称
        public string color; //颜色分类
        public string taocan; //套餐
        public string remark; //订单备注
        public string state;
        public string itemTypeEx; //商品简称ex       
    }
}
