/*
 * Serializable company state: cash, loan, current shop index, and lists of every shop and
 * employee.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PBViewCompany
{
    public double cash;//现金
    public double loan;//启动资金
    public int currentShopIdx;
    public List<PBViewShop> allShops = new List<PBViewShop>();
    public List<PBViewEmployee> allEmployees = new List<PBViewEmployee>();

    public PBViewCompany()
    {
    }
}
