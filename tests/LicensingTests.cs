using System;
using System.ComponentModel;
using Microsoft.Win32;
using WelneMex.Licensing;
using Xunit;

[LicenseProvider(typeof(VRLicenseProvider))]
public class Licensed
{
}

class DesignContext : LicenseContext
{
	public override LicenseUsageMode UsageMode { get { return LicenseUsageMode.Designtime; } }
}

/// <summary>
/// The trial rules of VRLicenseProvider at run time. The install date it keeps in the registry is
/// put back afterwards, so a later start of the program is not affected.
/// </summary>
public class LicensingTests : IDisposable
{
	const string RegKey = "Software\\ExampleVendor\\Keys";
	readonly string dateName = "d" + typeof(Licensed).GUID.ToString();
	readonly object savedDate;

	public LicensingTests()
	{
		using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegKey))
		{
			savedDate = key.GetValue(dateName);
			key.DeleteValue(dateName, false);
		}
	}

	public void Dispose()
	{
		using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegKey))
		{
			if (savedDate == null)
				key.DeleteValue(dateName, false);
			else
				key.SetValue(dateName, savedDate);
		}
	}

	static VRRunTimeLicense Validate()
	{
		return Assert.IsType<VRRunTimeLicense>(LicenseManager.Validate(typeof(Licensed), new Licensed()));
	}

	[Fact]
	public void FirstRunStartsAThirtyDayTrial()
	{
		VRRunTimeLicense license = Validate();
		Assert.False(license.registered);
		Assert.Equal(30, license.daysleft);
	}

	[Theory]
	[InlineData(-31)]
	[InlineData(5)]
	public void InstallDateOutsideTheTrialLeavesNoDays(int days)
	{
		using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegKey))
			key.SetValue(dateName, new VRSerialCrypto().EncryptString(DateTime.Now.AddDays(days).ToShortDateString()));

		VRRunTimeLicense license = Validate();
		Assert.False(license.registered);
		Assert.Equal(0, license.daysleft);
	}

	[Fact]
	public void DesignTimeContextGivesADesignTimeLicense()
	{
		LicenseContext runtime = LicenseManager.CurrentContext;
		LicenseManager.CurrentContext = new DesignContext();
		try
		{
			Assert.IsType<VRDesignTimeLicense>(LicenseManager.Validate(typeof(Licensed), new Licensed()));
		}
		finally
		{
			LicenseManager.CurrentContext = runtime;
		}
	}
}
