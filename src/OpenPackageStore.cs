/*
 * Plain record pairing a package's display name with its download Url.
 */
using UnityEngine;

public class OpenPackageStore {

	public string Name;
	public string Url;

	public OpenPackageStore()
	{
	}
}
