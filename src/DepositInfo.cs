/*
 * Plain data record for one past deposit term: time, principal and interest.
 */
using UnityEngine;

public class DepositInfo
{
	public int time;
	public int principal;
	public int interest;
}
