create table Ad (ID int identity(1,1) primary key, Title nvarchar(200), Url nvarchar(500));
create table TCMGP_StockType (ID int identity(1,1) primary key, Number nvarchar(20));
create table TCMGP_StockInfor (ID int identity(1,1) primary key, Number nvarchar(20));
create table TCMGP_StockClosedDataRecord (ID int identity(1,1) primary key, GP_StockInforID int, TCMGP_StockTypeID int, Content nvarchar(4000), [Time] datetime);
