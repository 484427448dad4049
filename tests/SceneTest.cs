using System;
using UnityEngine;
using Xunit;

// The engine's stand-ins keep their state in static fields: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test runs on the scene as the example builds it, with a fresh web-service stand-in.</summary>
public abstract class SceneTest : IDisposable
{
	protected readonly Example example = new Example();

	protected UIManager Ui { get { return example.ui; } }

	public void Dispose()
	{
		example.Dispose();
	}

	protected void SignIn(string sAccount = "token-ann")
	{
		example.Run("account " + sAccount);
		example.Run("tap OnFacebookLogin");
	}

	protected void Join(string sCode = "race1")
	{
		SignIn();
		example.Run("type " + sCode);
		example.Run("tap onConnectButtonPressed");
	}

	protected void AssertDialog(string sTitle, string sMessage)
	{
		Assert.True(Ui.pLoadingDialog.active);
		Assert.Equal(sTitle, Ui.lblTitleMessage.text);
		Assert.Equal(sMessage, Ui.lblMessageDialog.text);
	}
}
