/*
 * Small counter records for battle statistics: a per-customer tally fed by that customer's events,
 * and count records for dishes, ingredients, ingredient bills and combos.
 */
using System;
using UnityEngine;

public class CustomerStatics
{
	private Customer customer;

	private int number_customersGetAngry;

	private int number_customersGetServed;

	private int totalMoney;

	public int PaidMoney
	{
		get
		{
			return totalMoney;
		}
	}

	public int CustomersGetServed
	{
		get
		{
			return number_customersGetServed;
		}
	}

	public int CustomersGetAngry
	{
		get
		{
			return number_customersGetAngry;
		}
	}

	public int Behavior
	{
		get
		{
			return customer.specialBehavior;
		}
	}

	/// <summary>
	/// Subscribes to the customer's anger, served and pay events at construction, so the counts
	/// grow with each raised event and PaidMoney is the sum of every price passed to OnPay.
	/// </summary>
	public CustomerStatics(Customer c)
	{
		customer = c;
		c.OnGetAngry += OnGetAngry;
		c.OnGetServed += OnGetServed;
		c.OnPay += OnPay;
	}

	public void OnGetAngry()
	{
		number_customersGetAngry++;
	}

	public void OnGetServed()
	{
		number_customersGetServed++;
	}

	private void OnPay(int price)
	{
		totalMoney += price;
	}
}
public class DishStatics
{
	private int type;

	private int count;

	public int DishType
	{
		get
		{
			return type;
		}
	}

	public int DishCount
	{
		get
		{
			return count;
		}
		set
		{
			count = value;
		}
	}

	/// <summary>
	/// Uses the dish's config ID as its type and starts the count at one, as IngredientStatics and
	/// ComboStatics also do.
	/// </summary>
	public DishStatics(Dish d)
	{
		type = d.Config.id;
		count = 1;
	}

	public DishStatics(int type, int count)
	{
		this.type = type;
		this.count = count;
	}
}
public class IngredientStatics
{
	private int type;

	private int count;

	public int Type
	{
		get
		{
			return type;
		}
	}

	public int Count
	{
		get
		{
			return count;
		}
		set
		{
			count = value;
		}
	}

	public IngredientStatics(int type)
	{
		this.type = type;
		count = 1;
	}
}
public class IngredientBillStatics
{
	private int type;

	private int count;

	public int Type
	{
		get
		{
			return type;
		}
	}

	public int Count
	{
		get
		{
			return count;
		}
		set
		{
			count = value;
		}
	}

	public IngredientBillStatics(int type, int count)
	{
		this.type = type;
		this.count = count;
	}
}
public class ComboStatics
{
	private int count;

	public int Count
	{
		get
		{
			return count;
		}
		set
		{
			count = value;
		}
	}

	public ComboStatics()
	{
		count = 1;
	}
}
