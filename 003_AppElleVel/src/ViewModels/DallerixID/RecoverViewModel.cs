/*
 * Holds the state of a recovery screen for either the username or the password, sent by email, by
 * SMS, or by re-sending a PIN. The recovery target is fixed at construction, while CurrentAction
 * can change. Each change runs SetViewTexts, which picks the prompt, hint and button captions for
 * that pair and leaves just one of the email, phone and PIN entries visible. PhoneNumber, Email,
 * Pin and Password back the entries; they store values and notify on change.
 */
using System;

namespace App_ElleVel.ViewModels.DallerixID
{
    public class RecoverViewModel : BaseViewModel
    {
        #region Enumerator

        /// <summary>
        /// Nested, so inside this class Action refers to this enum rather than System.Action from
        /// the using directive.
        /// </summary>
        public enum Action
        {
            ByEmail,
            ByPhone,
            /// <summary>
            /// Switches the screen to the PIN entry; only the Password target has captions for it.
            /// </summary>
            ReSendPin,
        }

        public enum WhatToRecover
        {
            Username,
            Password
        }

        #endregion

        /// <summary>
        /// Readonly and set once in the constructor; every caption choice in SetViewTexts branches
        /// on it.
        /// </summary>
        public readonly WhatToRecover WhatRecover;

        #region Costruttore

        public RecoverViewModel(WhatToRecover whatToRecover, Action action)
        {
            this.WhatRecover = whatToRecover;
            // The setter only refreshes the texts when the value changes, and ByEmail is the enum
            // default, so the texts are set here for any first action.
            this._currentAction = action;
            this.SetViewTexts(action);

        }

        #endregion

        #region Properties

        Action _currentAction;
        /// <summary>
        /// Raises no change event for CurrentAction itself: the view learns of a switch through the
        /// text and visibility properties that SetViewTexts updates. Assigning the current action
        /// again does nothing.
        /// </summary>
        public Action CurrentAction
        {
            get { return _currentAction; }
            set
            {
                if (_currentAction != value)
                {
                    _currentAction = value;

                    this.SetViewTexts(_currentAction);
                }
            }
        }

        /// <summary>
        /// Read when SetViewTexts builds the ReSendPin hint, so it must be filled before switching
        /// to ReSendPin. Editing it afterwards does not update the hint.
        /// </summary>
        string _phoneNumber;
        public string PhoneNumber
        {
            get { return _phoneNumber; }
            set
            {
                if (_phoneNumber != value)
                {
                    _phoneNumber = value;
                    RaisePropertyChanged(() => PhoneNumber);
                }
            }
        }

        string _email;
        public string Email
        {
            get { return _email; }
            set
            {
                if (_email != value)
                {
                    _email = value;
                    RaisePropertyChanged(() => Email);
                }
            }
        }

        /// <summary>
        /// Pin and Password are only held for binding; no code in this class reads them.
        /// </summary>
        string _pin;
        public string Pin
        {
            get { return _pin; }
            set
            {
                if (_pin != value)
                {
                    _pin = value;
                    RaisePropertyChanged(() => Pin);
                }
            }
        }

        string _password;
        public string Password
        {
            get { return _password; }
            set
            {
                if (_password != value)
                {
                    _password = value;
                    RaisePropertyChanged(() => Password);
                }
            }
        }

        string _changeValidationText;
        public string ChangeValidationText
        {
            get { return _changeValidationText; }
            set
            {
                if (_changeValidationText != value)
                {
                    _changeValidationText = value;
                    RaisePropertyChanged(() => ChangeValidationText);
                }
            }
        }

        string _hintText;
        public string HintText
        {
            get { return _hintText; }
            set
            {
                if (_hintText != value)
                {
                    _hintText = value;
                    RaisePropertyChanged(() => HintText);
                }
            }
        }
        string _confirmButtonText;
        public string ConfirmButtonText
        {
            get { return _confirmButtonText; }
            set
            {
                if (_confirmButtonText != value)
                {
                    _confirmButtonText = value;
                    RaisePropertyChanged(() => ConfirmButtonText);
                }
            }
        }

        bool _pinEntryIsVisible;
        public bool PinEntryIsVisible
        {
            get { return _pinEntryIsVisible; }
            set
            {
                if (_pinEntryIsVisible != value)
                {
                    _pinEntryIsVisible = value;
                    RaisePropertyChanged(() => PinEntryIsVisible);
                }
            }
        }

        bool _phoneEntryIsVisible;
        public bool PhoneEntryIsVisible
        {
            get { return _phoneEntryIsVisible; }
            set
            {
                if (_phoneEntryIsVisible != value)
                {
                    _phoneEntryIsVisible = value;
                    RaisePropertyChanged(() => PhoneEntryIsVisible);
                }
            }
        }

        bool _emailEntryIsVisible;
        public bool EmailEntryIsVisible
        {
            get { return _emailEntryIsVisible; }
            set
            {
                if (_emailEntryIsVisible != value)
                {
                    _emailEntryIsVisible = value;
                    RaisePropertyChanged(() => EmailEntryIsVisible);
                }
            }
        }
        #endregion

        /// <summary>
        /// Public, so a caller can refresh the texts for an action without changing CurrentAction.
        /// A value outside the three cases changes nothing.
        /// </summary>
        public void SetViewTexts(Action currentAction)
        {
            switch (currentAction)
            {
                case Action.ByEmail:
                    // Each caption depends on WhatRecover: one string for the Password target and
                    // another for the Username target.
                    this.ChangeValidationText = WhatRecover == WhatToRecover.Password 
                      ? "Vuoi effettuare il reset tramite SMS invece che Email?" : "Vuoi effettuare il recupero tramite SMS invece che Email?";

                    this.HintText = WhatRecover == WhatToRecover.Password 
                      ? "Inserisci la tua email per ricevere le istruzioni per il reset." : "Inserisci la tua email per ricevere la tua username tramite posta elettronica.";

                    this.ConfirmButtonText = WhatRecover == WhatToRecover.Password ? "INVIA EMAIL DI RESET" : "INVIA EMAIL DI RECUPERO";

                    // The other two entries are hidden before the email entry is shown. Each
                    // setter notifies only when its value actually changes.
                    this.PinEntryIsVisible = false;
                    this.PhoneEntryIsVisible = false;
                    this.EmailEntryIsVisible = true;
                    break;

                case Action.ByPhone:
                    this.ChangeValidationText = WhatRecover == WhatToRecover.Password ? "Vuoi verificare il reset password tramite Email invece che SMS?" : "Vuoi effettuare il recupero tramite Email invece che SMS?";

                    this.HintText = WhatRecover == WhatToRecover.Password ? "Inserisci il tuo N° di cellulare per ricevere il PIN di conferma reset password." : "Inserisci il tuo N° di cellulare per ricevere un Sms con la tua Username.";

                    this.ConfirmButtonText = WhatRecover == WhatToRecover.Password ? "INVIA PIN RESET" : "INVIA SMS DI RECUPERO";

                    this.PinEntryIsVisible = false;
                    this.EmailEntryIsVisible = false;
                    this.PhoneEntryIsVisible = true;
                    break;

                case Action.ReSendPin:
                    // For the Username target all three texts become empty, so this action has
                    // captions only in the password flow.
                    this.ChangeValidationText = WhatRecover == WhatToRecover.Password ?  "Vuoi ricevere nuovamente il PIN di reset password?" : string.Empty;

                    // The phone number is copied into the hint at this moment. A null PhoneNumber
                    // leaves the number blank in the text.
                    this.HintText = WhatRecover == WhatToRecover.Password ? $"Abbiamo inviato un SMS al numero {this.PhoneNumber}. Inserisci qui il PIN di verifica ricevuto e la nuova password."
                        : string.Empty;
                    
                    this.ConfirmButtonText = WhatRecover == WhatToRecover.Password ? "CONTINUA" : string.Empty;

                    this.EmailEntryIsVisible = false;
                    this.PhoneEntryIsVisible = false;
                    // The PIN entry is shown last, after the email and phone entries are hidden.
                    this.PinEntryIsVisible = true;
                    break;
            }
        }
    }
}
