/*
 * Drives the sign-up page. The constructor loads localized labels, and DataCheck validates the
 * bound inputs. When every check passes, SubmitData sends a register request to the server. A
 * successful reply pops the page, while the timeout and failure callbacks do nothing. A separate
 * command opens the privacy policy link on the device.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Windows.Input;
using Xamarin.Forms;

namespace mInventory
{
    public class RegisterVM:BaseVM
    {
		public string Phraze_PageSignup { get; set; }
		public string Phraze_Name { get; set; }
		public string Phraze_Email { get; set; }
		public string Phraze_Paswword { get; set; }
		public string Phraze_PaswwordVerif { get; set; }
		public string Phraze_MinPassReq { get; set; }
		public string Phraze_Priv1 { get; set; }
		public string Phraze_PrivLinkTxt { get; set; }
		public string InputName { get; set; }
		public string InputEmail { get; set; }
		public string InputPassword { get; set; }
		public string InputPasswordVerify { get; set; }

		public ICommand PrivacyStatmentCommand
		{
			get
			{
				return new Command(onPrivacyStatmentTapped);
			}
		}

		public RegisterVM()
		{
			Phraze_PageSignup = MyApp.GetPhraze("PageRegisterTitle");
			Phraze_Name = MyApp.GetPhraze("FL_Name");
			Phraze_Email = MyApp.GetPhraze("FL_Email");
			Phraze_MinPassReq = MyApp.GetPhraze("RegisterPassReq");
			Phraze_Paswword = MyApp.GetPhraze("FL_Password");
			Phraze_PaswwordVerif = MyApp.GetPhraze("FL_PasswordVr");
			Phraze_Priv1 = MyApp.GetPhraze("PrivacyTxt1");
			Phraze_PrivLinkTxt = MyApp.GetPhraze("PrivacyTxtLnk");
		}
	

		/// <summary>
		/// Checks run in a fixed order: name, email text, email format, password text, password
		/// rule, then the match with the verify field. The first failure shows one alert and stops,
		/// so later fields are not reported until earlier ones pass.
		/// </summary>
		public async void DataCheck()
		{
			 string OkButton = MyApp.GetPhraze("Ok");
			 // BasicValidation returns null when the value is accepted and otherwise a message,
			 // which becomes the alert body.
			 string check = StringOperations.BasicValidation(InputName, "PersonName");

            if (check != null)
            {
				await NavHelper.DisplayAlert(MyApp.GetPhraze("NameErr"), check, OkButton);
				return;
            }

			check = StringOperations.BasicValidation(InputEmail, "default");
			if (check != null)
			{
				await NavHelper.DisplayAlert(MyApp.GetPhraze("EmailErr"), check, OkButton);
				return;
			}

			if(!EmailValidatorBehavior.ValidateEmailInput(InputEmail))
			{
				await NavHelper.DisplayAlert(MyApp.GetPhraze("Error"), MyApp.GetPhraze("RegEntValidEmail"), OkButton);
				return;
			}

			check = StringOperations.BasicValidation(InputPassword, "default");
			
			if (check != null)
			{
				await NavHelper.DisplayAlert(MyApp.GetPhraze("PassErr"), check, OkButton);
				return;
			}

			if (!PasswordValidationBehavior.ValidatePasswordInput(InputPassword))
			{
				await NavHelper.DisplayAlert(MyApp.GetPhraze("Error"), MyApp.GetPhraze("RegEntValidPass"), OkButton);
				return;
			}

			if (InputPassword!= InputPasswordVerify)
			{
				await NavHelper.DisplayAlert(MyApp.GetPhraze("Error"), MyApp.GetPhraze("RegEntVerifPass"), OkButton);
				return;
			}


			SubmitData();
		}

		void SubmitData()
		{
			UserInfoObject _params = new UserInfoObject()
			{
				Name = InputName,
				Email = InputEmail,
				Password = InputPassword,
				Action = Keys.ServerUserRegisterKey
			};

			// Of the three callbacks passed, only the success one has a body.
			MyApp.Server.SendServerRequest(TimoutCallBack, ResponseCallBack_Success, ResponseCallBack_Fail, _params,
										   false, null, false);
		}

		public void TimoutCallBack() {}

		public async  void ResponseCallBack_Success(string msg, object e)
        {
			await NavHelper.PopAsync();
        }

		public void ResponseCallBack_Fail(string msg)
        {
        }

		void onPrivacyStatmentTapped(object sender)
        {
			Device.OpenUri(new Uri(Keys.ServicePrivacyPolicyLink));
        }
	}
}
