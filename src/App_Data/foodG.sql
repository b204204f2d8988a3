create table menuPs (id integer primary key, itemName text, type text, price int not null, quantity int not null);
create table selecteds (id integer primary key, name text, itemName text, price int not null, quantity int not null);
create table userInfoes (id integer primary key, name text, email text, phone text);
create table users (id integer primary key, name text, password text);
insert into users (name, password) values ('admin', 'admin');
