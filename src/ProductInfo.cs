/*
 * Holds one product's details as strings, filled from JSON through Unity's JsonUtility and
 * printable as labelled text lines.
 */
using UnityEngine;


public class ProductInfo
{
    public string title;
    public string description;
    public string price;
    public string priceMicros;
    public string currency;

    public static ProductInfo GetFromJson(string json)
    {
        // JsonUtility matches JSON keys to these public field names, and keys missing from the
        // JSON leave their fields null.
        return JsonUtility.FromJson<ProductInfo>(json);
    }

    public override string ToString()
    {
        string ret = "Title: {0}\nDescription: {1}\nPrice: {2}\nPriceMicros: {3}\nCurrency: {4}";
        ret = string.Format(ret, title, description, price, priceMicros, currency);
        return ret;
    }


}
