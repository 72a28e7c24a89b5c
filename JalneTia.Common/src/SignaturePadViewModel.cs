/*
 * Collects a signer's name and signature bytes, checks them through the attribute-marked rules,
 * and hands the outcome to caller-supplied async callbacks on cancel or completion.
 */
using JalneTia.Common.Models.Signatures;

namespace JalneTia;

public class SignaturePadViewModel:ViewModel
{
   private string _name;
   private byte[] _signature;

   /// <summary>
   /// Both callbacks are optional; when one is null, the matching method finishes without doing
   /// anything further.
   /// </summary>
   public Func<Task> CancelledFunc { get; set; }
   public Func<SignatureActionResponse, Task> SignedFunc { get; set; }

   
   [ValueRequired]
   [Description(typeof(AppStrings), nameof(AppStrings.Name))]
   public string Name
   {
      get => _name;
      set => SetProperty(ref _name, value);
   }

   [ValueRequired]
   [Description(typeof(AppStrings), nameof(AppStrings.Signature))]
   public byte[] Signature
   {
      get => _signature;
      set => SetProperty(ref _signature, value);
   }

   public bool Validate()
   {
      return Validator.Validate(this);
   }
   public async Task CancelAsync()
   {
      if (CancelledFunc != null)
      {
         await CancelledFunc();
      }
   }

   /// <summary>
   /// Does not call Validate itself, so callers must validate first when they need checked input.
   /// </summary>
   public async Task DoneAsync()
   {
      var model = new SignatureActionResponse
      {
         Name = Name,
         SignatureData = Signature
      };
      if (SignedFunc != null)
      {
         await SignedFunc(model);
      }
   }
}
